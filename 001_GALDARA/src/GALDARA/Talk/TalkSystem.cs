/*
 * Runs one talk as a coroutine: SetUp stores the talk and blanks every box, background, CG and
 * sound controller, then StartTalk sends each command to the shared command center in order.
 * Commands that show a message or a cut-in pause the loop until a NextCommand arrives, and a
 * SkipTalk ends both the wait and the loop. The system listens on that same center for those two
 * commands from Awake to OnDestroy, and the last instance to wake becomes the static I.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

namespace GALDARA.Talk
{
    /// <summary>
    /// Plays one talk asset: its commands are dispatched in order, and after a shown message or a
    /// cut-in the next one waits for NextCommand. SkipTalk ends the talk early.
    /// </summary>
    public class TalkSystem : MonoBehaviour
    {
        private static TalkSystem instance;
        public static TalkSystem I => instance;

        #region ====序列化資料====
        [SerializeField]
        private TalkBoxController[] talkBoxes;
        [SerializeField]
        private BgController bgController;
        [SerializeField]
        private TalkCgController cgController;
        [SerializeField]
        private SoundController soundController;
        #endregion
        #region ====變數====
        TalkAsset talkAsset;
        /// <summary>
        /// Set for each command by PlayTalk and cleared by OnNextCommand; a NextCommand that
        /// arrives while nothing is waiting only clears this flag.
        /// </summary>
        bool isWaitingNext = false;
        /// <summary>
        /// Stays true after a skip until the next PlayTalk resets it, so a SkipTalk sent between
        /// talks is forgotten when the next talk starts.
        /// </summary>
        bool isSkipped = false;
        #endregion
        #region ====設定====
        private void Awake()
        {
            instance = this;
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.NextCommand, OnNextCommand);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.SkipTalk, OnSkipTalk);
        }
        /// <summary>
        /// The boxes stay active until every Awake has run, so that they register their listeners.
        /// </summary>
        private void Start()
        {
            ResetControllers();
        }
        private void OnDestroy()
        {
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.NextCommand, OnNextCommand);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.SkipTalk, OnSkipTalk);
        }
        #endregion
        #region ====外部接口====
        public void SetUp(TalkAsset talkAsset)
        {
            this.talkAsset = talkAsset;
            ResetControllers();
        }
        /// <summary>
        /// onFinished runs once, after the last command or a skip.
        /// </summary>
        public void StartTalk(Action onFinished)
        {
            StartCoroutine(PlayTalk(onFinished));
        }
        #endregion
        #region ====內部處理====
        IEnumerator PlayTalk(Action onFinished)
        {
            isSkipped = false;
            // One WaitUntil is reused for every pause, and it rereads both flags each frame, so a
            // skip also releases a wait that is already pending.
            var waitNext = new WaitUntil(() => !isWaitingNext || isSkipped);
            foreach (var command in talkAsset.TalkCommands)
            {
                if (isSkipped)
                {
                    break;
                }
                // Set before Dispatch, so a NextCommand that arrives while the command is being
                // handled is not overwritten by this line.
                isWaitingNext = command.CommandType == TalkCommandType.MSG_SHOW || command.CommandType == TalkCommandType.CUT_IN;
                TalkSystemCommandCenter.I.Dispatch(command.CommandType, gameObject, null, command.Params);
                if (isWaitingNext)
                {
                    yield return waitNext;
                }
            }
            // Reached both at the end of the list and after a skip, so the boxes, background, CG
            // and sound are blanked before onFinished runs.
            ResetControllers();
            onFinished.InvokeIfNotNull();
        }
        void ResetControllers()
        {
            foreach (var talkBox in talkBoxes)
            {
                talkBox.SetUp(talkBox.name, string.Empty, string.Empty, Color.white, Color.white);
            }
            bgController.ResetController();
            cgController.HideCG(null);
            soundController.ResetController();
        }
        void OnNextCommand(TalkSystemCommandData command)
        {
            isWaitingNext = false;
        }
        void OnSkipTalk(TalkSystemCommandData command)
        {
            isSkipped = true;
        }
        #endregion
    }
}
