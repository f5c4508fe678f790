/*
 * ScriptableObject holding an editor-reorderable array of talk commands, created from the asset
 * menu and exposed through a getter.
 */
using EfficiencyAttributes;
using UnityEngine;

namespace GALDARA.Talk
{
    [CreateAssetMenu(menuName = "ScriptableObject/TalkSystem/Asset")]
    public class TalkAsset : ScriptableObject
    {
        [SerializeField][ReorderableArray]
        private TalkCommand[] talkCommands;
        public TalkCommand[] TalkCommands => talkCommands;
    }
}
