/*
 * Plays talk-scene music and voices for BGM and VOC commands, registered from Awake until
 * OnDestroy. Each handler reads its first argument as an enum member name. It does nothing when
 * the sound manager is not valid, the argument is absent or the name does not parse. Voice clips
 * are loaded on first request and remembered in loadedAudioSet, and ResetController unloads them
 * all and empties the set.
 */
using System.Collections.Generic;
using System.Linq;
using static GameSetting.Sound;
using UnityEngine;

namespace GALDARA.Talk
{
    public class SoundController : MonoBehaviour
    {
        /// <summary>
        /// Ids whose load CommandPlayAudio has requested, which lets ResetController unload exactly
        /// those; 64 is only the starting capacity.
        /// </summary>
        HashSet<Audio_ID> loadedAudioSet = new HashSet<Audio_ID>(64);
        private void Awake()
        {
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.BGM, CommandPlayBGM);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.VOC, CommandPlayAudio);
        }
        private void OnDestroy()
        {
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.BGM, CommandPlayBGM);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.VOC, CommandPlayAudio);
        }
        public void ResetController()
        {
            if (GALDARA.Jalvirio.Core.GameSoundManager.IsValid)
            {
                GALDARA.Jalvirio.Core.GameSoundManager.I.UnloadSE(loadedAudioSet.ToArray());
            }
            // Cleared even when the sound manager is not valid, so later voices are requested for
            // loading again.
            loadedAudioSet.Clear();
        }
        void CommandPlayBGM(TalkSystemCommandData command)
        {
            if(GALDARA.Jalvirio.Core.GameSoundManager.IsValid==false)
            {
                return;
            }
            if (command == null || command.args.Length < 1)
            {
                return;
            }
            if (GALDARA.Jalvirio.Core.GameSoundManager.IsValid && System.Enum.TryParse(command.args[0] as string, out BGM_ID id))
            {
                GALDARA.Jalvirio.Core.GameSoundManager.I.PlayBGM(id);
            }
        }
        void CommandPlayAudio(TalkSystemCommandData command)
        {
            if (GALDARA.Jalvirio.Core.GameSoundManager.IsValid == false)
            {
                return;
            }
            if (command == null || command.args.Length < 1)
            {
                return;
            }
            // Loads the clip on first use and plays it as a voice once loaded.
            if (GALDARA.Jalvirio.Core.GameSoundManager.IsValid && System.Enum.TryParse(command.args[0] as string, out Audio_ID id))
            {
                if (loadedAudioSet.Contains(id) == false)
                {
                    // The id is added before loading finishes, so a repeat VOC for it while
                    // loading skips LoadSE and calls PlayVoice directly.
                    loadedAudioSet.Add(id);
                    GALDARA.Jalvirio.Core.GameSoundManager.I.LoadSE(id, () => GALDARA.Jalvirio.Core.GameSoundManager.I.PlayVoice(id));
                    return;
                }
                GALDARA.Jalvirio.Core.GameSoundManager.I.PlayVoice(id);
            }
        }
    }
}
