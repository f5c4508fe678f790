/*
 * Animated clerk object whose click handler does nothing.
 */
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class ClerkController : AnimatorGameObject
{
    public void OnClick()
    {
    }
}
