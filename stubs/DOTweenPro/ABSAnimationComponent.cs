// Stand-in for DOTween Pro's DG.Tweening.Core.ABSAnimationComponent: holds the component's current tween.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        [NonSerialized] public Tween tween;
    }
}
