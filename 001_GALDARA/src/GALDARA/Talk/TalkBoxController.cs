/*
 * Drives one named dialogue box: it reacts to talk commands addressed by box name, types the
 * message out one character at a time and advances the script on tap or automatically. MSG_START
 * opens the box when args[0] equals the GameObject name, and MSG_TITLE and MSG_SHOW pick the
 * argument at the current language's index. MSG_END logs the page and closes the box, which stops
 * all coroutines and clears the text. ShowContentAsync moves currentShowingIndex toward the length
 * of targetShowContent, while AutoMode waits for the end and then calls OnClick to dispatch
 * NextCommand. Holding Ctrl forces fast auto, and autoTestMode replaces the command flow with a
 * looping test text.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;
namespace GALDARA.Talk
{
    public class TalkBoxController : MonoBehaviour
    {
        #region ====序列化資料====
        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private UiSwitchButton autoButton;
        [SerializeField]
        private UiSwitchButton audioButton;
        [SerializeField]
        private Image boxBgImage;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text contentText;
        [SerializeField]
        private GameObject clickGif;

        [SerializeField]
        private bool autoTestMode = false;
        #endregion
        #region ====變數====
        int currentShowingIndex = 0;
        bool isPause = false;
        bool isAutoFinish = false;
        string targetShowContent = string.Empty;
        /// <summary>
        /// Also true for empty content, so a tap on an empty box goes straight to NextCommand.
        /// </summary>
        bool currentShowingAtEnd => currentShowingIndex >= targetShowContent.Length;
        Coroutine showContentCoroutine;
        Coroutine autoModeCoroutine;
        Coroutine skipModeCoroutine;
        /// <summary>
        /// With no auto button assigned, auto mode counts as always on.
        /// </summary>
        bool isAuto
        {
            get
            {
                if (!autoButton)
                {
                    return true;
                }
                return autoButton.GetState();
            }
        }
        /// <summary>
        /// Set by Update each frame while either Ctrl key is held, and cleared otherwise.
        /// </summary>
        bool isFastAuto = false;
        /// <summary>
        /// Wait after a page is fully shown: a next-page speed of 0.5 gives (1 - 0.5) * 3 = 1.5
        /// seconds, a speed of 1 gives none.
        /// </summary>
        float autoNextPageSpaceTime
        {
            get
            {
                if (isFastAuto)
                {
                    return 0;
                }
                return (1f - GameDataManager.I.System.GetTalkMessageNextPageSpeed()) * 3f;
            }
        }
        /// <summary>
        /// Delay per typed character: a display speed of 0.5 gives (1 - 0.5 + 0.1) * 0.3 = 0.18
        /// seconds, and 1 gives 0.03, so the 0.1 keeps a small delay at the top setting.
        /// </summary>
        float autoDisplaySpaceTime
        {
            get
            {
                if (isFastAuto)
                {
                    return 0.01f;
                }
                return (1f - GameDataManager.I.System.GetTalkMessageDisplaySpeed() + 0.1f) * 0.3f;
            }
        }
        #endregion

        /// <summary>
        /// Restarts the test text from its first character in the new language; if typing is
        /// already running, ShowContent leaves it, and the running coroutine carries on with the
        /// new text from index 0.
        /// </summary>
        void OnLanguageChanged(MessageData messageData)
        {
            if (autoTestMode)
            {
                currentShowingIndex = 0;
                targetShowContent = GameMessageManager.I.GetMessage(MessageType.TextAutoDisplayTest);
                ShowContent();
            }
        }
        #region ====設定====
        private void Awake()
        {
            //自動測試
            if (autoTestMode)
            {
                targetShowContent = GameMessageManager.I.GetMessage(MessageType.TextAutoDisplayTest);
                GameMessageManager.I.OnLanguageChanged += OnLanguageChanged;
                // Test mode registers no command listeners or button handlers: it loops the test
                // text and runs AutoMode from the start.
                StartCoroutine(AutoTestMode());
                autoModeCoroutine = StartCoroutine(AutoMode());
                return;
            }
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.CHARA_SET, ChangeCharaIconImage);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.MSG_START, ShowTalkBox);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.MSG_TITLE, SetTitleText);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.MSG_SHOW, SetContentText);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.CHARA_CG, ChangeCharaIconImage);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.MSG_END, TalkEndWaitTap);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.AutoModeOn, AutoModeOn);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.AutoModeOff, AutoModeOff);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.VoiceOn, AudioModeOn);
            TalkSystemCommandCenter.I.AddCommandListener(TalkCommandType.VoiceOff, AudioModeOff);

            // Clearing first leaves OnClickAudio as the only click handler, whatever the button
            // already had.
            audioButton.onClick.RemoveAllListeners();
            audioButton.onClick.AddListener(OnClickAudio);
            audioButton.SetState(!GameDataManager.I.System.GetVoiceMute());

            // OnClickAuto only ever dispatches AutoModeOn; turning auto off is picked up through
            // isAuto by CheckAutoMode in Update.
            autoButton.OnStateChanged += OnClickAuto;
        }
        /// <summary>
        /// Types the text, waits until OnClick reports the page finished, clears the box and
        /// repeats; ResetBox keeps targetShowContent in test mode, so the same text comes back each
        /// time.
        /// </summary>
        IEnumerator AutoTestMode()
        {
            while (true)
            {
                ShowContent();
                yield return new WaitUntil(() =>
                {
                    return isAutoFinish;
                });
                isAutoFinish = false;
                ResetBox();
            }
        }
        /// <summary>
        /// Outside test mode the pending text is dropped as well, so the next MSG_SHOW starts a new
        /// page instead of appending to the old one.
        /// </summary>
        void ResetBox()
        {
            currentShowingIndex = 0;
            if (titleText)
                titleText.text = string.Empty;
            if (contentText)
                contentText.text = string.Empty;
            if (!autoTestMode)
                targetShowContent = string.Empty;
            clickGif.SetActiveCheck(false);
        }
        private void OnDestroy()
        {
            //自動測試
            if (autoTestMode)
            {
                GameMessageManager.I.OnLanguageChanged -= OnLanguageChanged;
                return;
            }

            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.CHARA_SET, ChangeCharaIconImage);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.MSG_START, ShowTalkBox);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.MSG_TITLE, SetTitleText);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.MSG_SHOW, SetContentText);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.CHARA_CG, ChangeCharaIconImage);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.MSG_END, TalkEndWaitTap);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.AutoModeOn, AutoModeOn);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.AutoModeOff, AutoModeOff);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.VoiceOn, AudioModeOn);
            TalkSystemCommandCenter.I.RemoveCommandListener(TalkCommandType.VoiceOff, AudioModeOff);

            autoButton.OnStateChanged -= OnClickAuto;
            audioButton.onClick.RemoveListener(OnClickAudio);
        }
        #endregion

        #region ====內部按鈕控制====
        /// <summary>
        /// Holding Ctrl comes first and starts AutoMode even with auto off, since isFastAuto alone
        /// keeps its loop going. Otherwise Input.anyKey, which includes mouse buttons, turns auto
        /// off when it is on, or, with auto off, shows a hidden canvas again. CheckAutoMode runs
        /// only when neither applies, so a click in auto mode ends auto rather than being skipped.
        /// </summary>
        private void Update()
        {
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                isFastAuto = true;
                if (autoModeCoroutine == null)
                {
                    autoModeCoroutine = StartCoroutine(AutoMode());
                }
                return;
            }
            else
            {
                isFastAuto = false;
                if (autoTestMode)
                {
                    CheckAutoMode();
                    return;
                }
                if (Input.anyKey)
                {
                    if (isAuto)
                    {
                        TalkSystemCommandCenter.I.Dispatch(TalkCommandType.AutoModeOff);
                        return;
                    }
                    else if (canvas && !canvas.enabled)
                    {
                        Show();
                        return;
                    }
                }
            }
            CheckAutoMode();
        }
        #endregion
        #region ====對話框控制====
        /// <summary>
        /// Clears texts and sets their colours, loads box and icon images, then starts closed until
        /// MSG_START names this box.
        /// </summary>
        public void SetUp(string name, string boxBgPath, string iconPath, Color titleColor, Color contentColor)
        {
            titleText.text = string.Empty;
            contentText.text = string.Empty;
            titleText.color = titleColor;
            contentText.color = contentColor;
            clickGif.SetActiveCheck(false);
            ChangeBgImage(boxBgPath);
            ChangeCharaIconImage(iconPath);
            Close();
        }
        #endregion
        #region ====外部按鈕控制====
        /// <summary>
        /// A tap while typing jumps to the end of the page; a tap on a finished page ends the test
        /// cycle or asks for the next command.
        /// </summary>
        public void OnClick()
        {
            if (currentShowingAtEnd == false)
            {
                SkipShowContent();
            }
            else
            {
                //自動測試
                if (autoTestMode)
                {
                    isAutoFinish = true;
                    return;
                }
                TalkSystemCommandCenter.I.Dispatch(TalkCommandType.NextCommand);
            }
        }

        public void OnClickAuto()
        {
            if (autoButton.GetState())
            {
                TalkSystemCommandCenter.I.Dispatch(TalkCommandType.AutoModeOn);
            }
        }
        public void OnClickSkip()
        {
            // Closes the box and dispatches SkipTalk only when the confirm dialog answers yes.
            GameUiManager.I.OpenCommonDialog(MessageType.SkipTalkDialogTitle, MessageType.SkipTalkDialogContent, UiCommonDialog.ButtonType.YesAndNo, null, (bool res) =>
            {
                if (res)
                {
                    Close();
                    TalkSystemCommandCenter.I.Dispatch(TalkCommandType.SkipTalk);
                }
            }
            );
        }
        public void OnClickLog()
        {
            TalkSystemCommandCenter.I.Dispatch(TalkCommandType.ShowLog);
        }

        public void OnClickAudio()
        {
            bool state = audioButton.GetState();
            GameDataManager.I.System.SetVoiceMute(state);
            if (state)
            {
                TalkSystemCommandCenter.I.Dispatch(TalkCommandType.VoiceOff);
            }
            else
            {
                TalkSystemCommandCenter.I.Dispatch(TalkCommandType.VoiceOn);
            }
        }
        public void OnClickHide()
        {
            Hide();
        }
        /// <summary>
        /// These listeners only set button state, so a mode changed by any dispatcher is mirrored
        /// on the buttons.
        /// </summary>
        void AutoModeOff(TalkSystemCommandData command)
        {
            autoButton.SetState(false);
        }
        void AutoModeOn(TalkSystemCommandData command)
        {
            autoButton.SetState(true);
        }

        void AudioModeOff(TalkSystemCommandData command)
        {
            audioButton.SetState(false);
        }
        void AudioModeOn(TalkSystemCommandData command)
        {
            audioButton.SetState(true);
        }
        #endregion

        #region ====內部處理====
        /// <summary>
        /// Used for both CHARA_SET and CHARA_CG and needs at least three arguments: args[0] must
        /// equal this GameObject's name, args[2] is the icon path, and args[1] is not read here.
        /// </summary>
        void ChangeCharaIconImage(TalkSystemCommandData command)
        {
            if (command == null || command.args.Length < 3)
            {
                return;
            }
            if (!string.Equals(command.args[0] as string, name))
            {
                return;
            }
            ChangeCharaIconImage(command.args[2] as string);
        }
        /// <summary>
        /// Every box hears MSG_START, and only the one whose GameObject name equals args[0] opens.
        /// </summary>
        void ShowTalkBox(TalkSystemCommandData command)
        {
            if (command == null || command.args.Length < 1)
            {
                return;
            }
            if (!string.Equals(command.args[0] as string, name))
            {
                return;
            }
            Open();
        }
        /// <summary>
        /// Inactive boxes ignore MSG_END, so only the open box logs and closes; the log entry is
        /// the title and content joined by a newline, with the content colour.
        /// </summary>
        void TalkEndWaitTap(TalkSystemCommandData command)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            //增加歷史訊息
            TalkSystemCommandCenter.I.Dispatch(TalkCommandType.AddLog, gameObject, null, new object[] { $"{titleText.text}\n{contentText.text}", contentText.color });
            Close();
        }
        /// <summary>
        /// Only the open box takes the title. Arguments hold one text per language, indexed by the
        /// language enum's integer value. A language with no entry falls back to args[0] with a
        /// warning, so language index 2 with two arguments shows args[0].
        /// </summary>
        void SetTitleText(TalkSystemCommandData command)
        {
            if (command == null || command.args.Length < 1)
            {
                return;
            }
            if (!gameObject.activeSelf)
            {
                return;
            }
            GameSetting.Message.Language language = GameDataManager.I.System.GetLanguage();
            int languageIndex = (int)GameDataManager.I.System.GetLanguage();
            if (languageIndex >= command.args.Length)
            {
                languageIndex = 0;
                Debug.LogWarning($"[TalkBoxController] Has not set text Language:{language}");
            }
            titleText.text = command.args[languageIndex] as string;
        }
        /// <summary>
        /// Appends rather than replaces, so several MSG_SHOW commands on one page extend the text;
        /// if typing has finished, ShowContent resumes from the current index and only the new part
        /// is typed.
        /// </summary>
        void SetContentText(TalkSystemCommandData command)
        {
            if (command == null || command.args.Length < 1)
            {
                return;
            }
            if (!gameObject.activeSelf)
            {
                return;
            }
            GameSetting.Message.Language language = GameDataManager.I.System.GetLanguage();
            int languageIndex = (int)GameDataManager.I.System.GetLanguage();
            if (languageIndex >= command.args.Length)
            {
                languageIndex = 0;
                Debug.LogWarning($"[TalkBoxController] Has not set text Language:{language}");
            }
            targetShowContent += command.args[languageIndex] as string;
            ShowContent();
        }

        /// <summary>
        /// Starts AutoMode when auto is on and stops it when off; the null checks keep at most one
        /// run at a time.
        /// </summary>
        void CheckAutoMode()
        {
            if (isAuto)
            {
                if (autoModeCoroutine == null)
                {
                    autoModeCoroutine = StartCoroutine(AutoMode());
                }
            }
            if (!isAuto)
            {
                if (autoModeCoroutine != null)
                {
                    StopCoroutine(autoModeCoroutine);
                    autoModeCoroutine = null;
                }
            }

        }
        /// <summary>
        /// Time is counted only while the page is fully shown, and any typing resets the timer.
        /// After the wait it clicks once and ends, clearing autoModeCoroutine so Update starts a
        /// fresh run for the next page.
        /// </summary>
        IEnumerator AutoMode()
        {
            float timer = 0f;
            while (isAuto || isFastAuto)
            {
                if (currentShowingAtEnd)
                {
                    timer += Time.deltaTime;
                    if (timer > autoNextPageSpaceTime)
                    {
                        timer = 0f;
                        if (currentShowingAtEnd)
                        {
                            OnClick();
                            break;
                        }
                    }
                }
                else
                {
                    timer = 0f;
                }
                yield return null;
            }
            autoModeCoroutine = null;
            yield break;
        }
        void SkipShowContent()
        {
            // Sets the index one short of the end, so the running ShowContentAsync takes one more
            // step, writes the whole string and shows the click marker. For "Hello", the index
            // becomes 4 and the next step, after one character delay, prints all 5 characters.
            currentShowingIndex = targetShowContent.Length - 1;
        }
        /// <summary>
        /// Starts typing only when no typing coroutine is running; a running one picks up appended
        /// text because it rereads targetShowContent on each step.
        /// </summary>
        void ShowContent()
        {
            if (showContentCoroutine == null)
            {
                showContentCoroutine = StartCoroutine(ShowContentAsync());
            }
        }

        /// <summary>
        /// Fast auto writes the whole text in one go; otherwise each step waits
        /// autoDisplaySpaceTime and then shows one more character. The click marker is hidden while
        /// typing and shown when done.
        /// </summary>
        IEnumerator ShowContentAsync()
        {
            //字元輸出
            clickGif.SetActiveCheck(false);
            //如果速度為最快或輸出完成
            if (isFastAuto)
            {
                contentText.text = targetShowContent;
                currentShowingIndex = targetShowContent.Length;
                yield return null;
            }
            else
            {
                while (currentShowingIndex < targetShowContent.Length)
                {
                    if (isPause)
                    {
                        yield return null;
                    }
                    yield return GameYielderManager.Get(autoDisplaySpaceTime);
                    currentShowingIndex += 1;
                    contentText.text = targetShowContent.Substring(0, currentShowingIndex);
                }
            }
            clickGif.SetActiveCheck(true);
            // Cleared before the last yield, so ShowContent can start a new run as soon as this
            // one has finished.
            showContentCoroutine = null;
            yield return null;
        }
        void Open()
        {
            gameObject.SetActiveCheck(true);
        }
        /// <summary>
        /// Stops typing and auto coroutines before the texts are cleared, and forgets them so the
        /// next page starts them again.
        /// </summary>
        void Close()
        {
            gameObject.SetActiveCheck(false);
            StopAllCoroutines();
            showContentCoroutine = null;
            autoModeCoroutine = null;
            ResetBox();
        }
        void Show()
        {
            if (canvas)
            {
                canvas.enabled = true;
            }
        }

        /// <summary>
        /// Only disables the canvas: the box stays active and keeps its text and coroutines, and
        /// Update shows it again on a key or mouse press while auto is off.
        /// </summary>
        void Hide()
        {
            if (canvas)
            {
                canvas.enabled = false;
            }
        }
        /// <summary>
        /// Loads only when the resource manager is valid; otherwise the icon stays as it was.
        /// </summary>
        void ChangeCharaIconImage(string iconPath)
        {
            if (String.IsNullOrEmpty(iconPath))
            {
                iconImage.SetEnableCheck(false);
                return;
            }
            if (GameResourceManager.IsValid)
                GameResourceManager.I.LoadSpriteToImage(iconImage, iconPath);
        }
        /// <summary>
        /// Unlike the icon, an empty background path is not checked here and goes straight to the
        /// loader.
        /// </summary>
        void ChangeBgImage(string bgPath)
        {
            if(GameResourceManager.IsValid)
                GameResourceManager.I.LoadSpriteToImage(boxBgImage, bgPath);
        }
        #endregion
    }
}
