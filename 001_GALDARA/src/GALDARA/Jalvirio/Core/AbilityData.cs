/*
 * An asset data type listed under the ScriptableObject/Ability/CreateData menu, whose AbilityType
 * enum holds only None.
 */
using UnityEngine;
using GALDARA.Jalvirio.Core;

namespace GALDARA.Jalvirio.Core
{
    [CreateAssetMenu(menuName = "ScriptableObject/Ability/CreateData")]
    [System.Serializable]
    public class AbilityData : BaseData
    {
        public enum AbilityType
        {
            None
        }
    }
}
