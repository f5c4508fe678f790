/*
 * Settings dialog that shows the sections fitting the current game state and writes each control
 * change to the system settings in GameDataManager. Setup, called once after creation, picks
 * title, out-game or in-game mode from the player data and turns on the matching object groups. It
 * also copies the stored language, window size, talk speeds, volumes and full-screen flag into the
 * controls. The change handlers store each new value, and the volume and display handlers also
 * apply it at once. The buttons close the dialog, retire the current run, or save and return to
 * the title.
 */
using EfficiencyAttributes;
using static GameSetting.Display;
using static GameSetting.Message;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;
public class SystemSettingDialog : DialogBase
{
    /// <summary>
    /// Each group is active only in its own mode: Title, OutGame or InGame.
    /// </summary>
    [SerializeField] private GameObject[] titleOnlyGameObjects = new GameObject[0];
    [SerializeField] private GameObject[] ingameOnlyGameObjects = new GameObject[0];
    [SerializeField] private GameObject[] outgameOnlyGameObjects = new GameObject[0];
    /// <summary>
    /// Indexed by the Language value, so it needs one toggle per language, in enum order, or the
    /// lookup in Setup throws.
    /// </summary>
    [SerializeField, EnumArray(typeof(Language))] private Toggle[] languageToggles = new Toggle[0];
    [SerializeField, EnumArray(typeof(DisplayWindowSize))] private Toggle[] displayWindowSizeToggles = new Toggle[0];

    [SerializeField] private Slider mainVolumeSlider;
    [SerializeField] private Slider bgmVolumeSlider;
    [SerializeField] private Slider seVolumeSlider;
    [SerializeField] private Slider autoNextPageSpaceTimeSlider;
    [SerializeField] private Slider autoDisplaySpaceTimeSlider;

    [SerializeField] private UiAudioToggle fullScreenToggle;

    public enum OpenMode
    {
        None,
        Title,
        OutGame,
        InGame
    }

    public void Setup()
    {
        OpenMode openMode = OpenMode.None;

        // No player means the title screen; a player without IngameData is between runs; otherwise
        // a run is in progress.
        if (GameDataManager.I.Player == null) openMode = OpenMode.Title;
        else if (GameDataManager.I.Player.IngameData == null) openMode = OpenMode.OutGame;
        else openMode = OpenMode.InGame;

        switch (openMode)
        {
            case OpenMode.Title:
                titleOnlyGameObjects.For((t) => t.SetActiveCheck(true));
                outgameOnlyGameObjects.For((t) => t.SetActiveCheck(false));
                ingameOnlyGameObjects.For((t) => t.SetActiveCheck(false));
                break;
            case OpenMode.OutGame:
                titleOnlyGameObjects.For((t) => t.SetActiveCheck(false));
                outgameOnlyGameObjects.For((t) => t.SetActiveCheck(true));
                ingameOnlyGameObjects.For((t) => t.SetActiveCheck(false));
                break;
            case OpenMode.InGame:
                titleOnlyGameObjects.For((t) => t.SetActiveCheck(false));
                outgameOnlyGameObjects.For((t) => t.SetActiveCheck(false));
                ingameOnlyGameObjects.For((t) => t.SetActiveCheck(true));
                break;
        }

        var language = GameDataManager.I.System.GetLanguage();
        // Setting isOn and Slider.value from code raises their change events in Unity, so any
        // handlers bound to these controls run with the stored values.
        this.languageToggles[(int)language].isOn = true;

        var windowSizeSetting = GameDataManager.I.System.GetWindowSize();
        this.displayWindowSizeToggles[(int)windowSizeSetting].isOn = true;

        autoNextPageSpaceTimeSlider.value = GameDataManager.I.System.GetTalkMessageNextPageSpeed();
        autoDisplaySpaceTimeSlider.value = GameDataManager.I.System.GetTalkMessageDisplaySpeed();
        mainVolumeSlider.value = GameDataManager.I.System.GetMainVolume();
        seVolumeSlider.value = GameDataManager.I.System.GetSeVolume();
        bgmVolumeSlider.value = GameDataManager.I.System.GetBgmVolume();

        fullScreenToggle.isOn = GameDataManager.I.System.GetIsFullScreen();
    }

    protected override void OnRelease()
    {

    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {

    }

    [EnumButton(typeof(Language))]
    public void OnClickLanguage(int languageType)
    {
        if (GameMessageManager.IsValid) GameMessageManager.I.ChangeLanguage((Language)languageType);
    }

    /// <summary>
    /// After storing, only the BGM volume is refreshed; the SE and voice handlers below only store
    /// their value.
    /// </summary>
    public void OnMainVolumeChanged(float mainVolume)
    {
        GameDataManager.I.System.SetMainVolume(mainVolume);
        GameSoundManager.I.UpdateBGMVolume();
    }
    public void OnBGMVolumeChanged(float bgmVolume)
    {
        GameDataManager.I.System.SetBgmVolume(bgmVolume);
        GameSoundManager.I.UpdateBGMVolume();
    }

    public void OnSeVolumeChanged(float seVolume)
    {
        GameDataManager.I.System.SetSeVolume(seVolume);
    }

    public void OnVoiceVolumeChanged(float voiceVolume)
    {
        GameDataManager.I.System.SetVoiceVolume(voiceVolume);
    }

    public void OnAutoSpeedChanged(float newAutoSpeed)
    {
        GameDataManager.I.System.SetTalkMessageNextPageSpeed(newAutoSpeed);
    }

    public void OnDisplaySpeedChanged(float newSpeed)
    {
        GameDataManager.I.System.SetTalkMessageDisplaySpeed(newSpeed);
    }

    /// <summary>
    /// Receives the enum value as an int. The size is stored before it is applied, so an unlisted
    /// size is saved but leaves the resolution unchanged. For example, Size_1080 with full screen
    /// on calls SetResolution(1920, 1080, true).
    /// </summary>
    [EnumButton(typeof(DisplayWindowSize))]
    public void OnWindowSizeSettingChanged(int displayWindowSize)
    {
        var newDisplayWindowSize = (DisplayWindowSize)displayWindowSize;
        GameDataManager.I.System.SetWindowSize(newDisplayWindowSize);
        bool isFullScreen = GameDataManager.I.System.GetIsFullScreen();
        switch (newDisplayWindowSize)
        {
            default:
                return;
            case DisplayWindowSize.Size_720:
                Screen.SetResolution(1280, 720, isFullScreen);
                break;
            case DisplayWindowSize.Size_1080:
                Screen.SetResolution(1920, 1080, isFullScreen);
                break;
            case DisplayWindowSize.Size_2560:
                Screen.SetResolution(2560, 1440, isFullScreen);
                break;
        }
    }

    /// <summary>
    /// Stores the new flag, then applies the stored window size again with it; an unlisted size
    /// only saves the flag.
    /// </summary>
    public void OnFullScreenSettingChanged(bool newIsFullScreen)
    {
        var currentWindowSize = GameDataManager.I.System.GetWindowSize();
        GameDataManager.I.System.SetIsFullScreen(newIsFullScreen);

        switch (currentWindowSize)
        {
            default:
                return;
            case DisplayWindowSize.Size_720:
                Screen.SetResolution(1280, 720, newIsFullScreen);
                break;
            case DisplayWindowSize.Size_1080:
                Screen.SetResolution(1920, 1080, newIsFullScreen);
                break;
            case DisplayWindowSize.Size_2560:
                Screen.SetResolution(2560, 1440, newIsFullScreen);
                break;
        }
    }

    public void OnClickClose() { Close(); }

    /// <summary>
    /// On Yes, the run is ended as failed through FailToClearIngameData before the scene changes to
    /// OutGameMain; No leaves everything unchanged.
    /// </summary>
    public void OnClickBackToTown()
    {
        GameUiManager.I.OpenCommonDialog(
            MessageType.None,
            MessageType.RetireConfirm,
            UiCommonDialog.ButtonType.YesAndNo,
            null,
            (res) =>
            {
                if (!res) return;
                GameDataManager.I.Player.FailToClearIngameData();
                if (GameSceneManager.IsValid) GameSceneManager.I.ChangeScene(GameSetting.Scene.GameSceneType.OutGameMain);
            });
    }

    /// <summary>
    /// Player data is saved first; the scene change and the reset to title data happen only when a
    /// scene manager is available.
    /// </summary>
    public void OnClickSaveAndTitle()
    {
        GameDataManager.I.SavePlayerData();
        if (GameSceneManager.IsValid)
        {
            GameSceneManager.I.ChangeScene(GameSetting.Scene.GameSceneType.Title);
            GameDataManager.I.ResetPlayerDataToTitle();
        }
    }
}
