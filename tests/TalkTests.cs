/*
 * Drives the talk system end to end through the game host. Each test boots, sets up player or
 * system data, and then either starts a talk or opens a title dialog. It then taps or waits and
 * checks the screen dump, the playing audio and the saved flags. The helpers read the talk box
 * line from the screen, look for an audible voice clip, and use reflection on non-public members
 * to build dialogs as the title buttons would. Every test ends by asserting that the engine
 * recorded no exceptions.
 */
using System.Linq;
using System.Reflection;
using GALDARA.Jalvirio.Core;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class TalkTests : GameTest
    {
        /// <summary>
        /// Resource path of the street CG, used both to check that the street talk opened it and to
        /// open it directly for the gallery test.
        /// </summary>
        private const string StreetCg = "Talk/Cg/Cg_Street_01";

        /// <summary>
        /// Returns the first screen line naming the talk box's content text, trimmed, or null when
        /// no talk box is on screen, so tests assert null to prove a talk has closed.
        /// </summary>
        private static string BoxText => GameHost.Screen().Split('\n').FirstOrDefault(l => l.Contains("TalkBox/contentText:"))?.Trim();

        /// <summary>
        /// A clip counts as playing only if some sound manager source is playing it at a volume
        /// above zero, so a muted voice reads as not playing.
        /// </summary>
        private static bool VoicePlaying(string clip) =>
            GameSoundManager.I.GetComponents<AudioSource>().Any(a => a.isPlaying && a.clip && a.clip.name == clip && a.volume > 0);

        private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>A dialog as its (locked) title button would make it: its prefab under the layout's dialog root.</summary>
        private static T OpenFromTitle<T>(UiPartsBase parts, string prefabField) where T : DialogBase
        {
            // GetField returns null for a wrong field name, so a renamed private field fails here
            // with a null reference rather than a clear assertion.
            var prefab = (T)parts.GetType().GetField(prefabField, Hidden).GetValue(parts);
            // Parenting under the layout's private dialogRoot places the dialog where the title
            // button's own instance would sit.
            return Object.Instantiate(prefab, (Transform)parts.GetType().GetField("dialogRoot", Hidden).GetValue(parts));
        }

        /// <summary>
        /// Passing true also finds parts on inactive objects in the current UI layout.
        /// </summary>
        private static T TitleParts<T>() where T : UiPartsBase => GameSceneManager.I.CurrentMainScene.UiManager.CurrentUiLayout.GetComponentInChildren<T>(true);

        [Fact]
        public void StreetTalkTypesEachLineATapFinishesItAndTheTalkOpensItsCgAndItself()
        {
            Boot();
            GameDataManager.I.CreatePlayerData();
            GameTalkManager.I.TryStartTalkAsync(GameTalkCondition.TalkLocation.Street);
            // After 0.1 s the greeting voice must already be audible; after one more second the
            // regex accepts only a prefix that stops before the comma, so the line is still
            // typing.
            GameHost.Wait(0.1f);
            Assert.True(VoicePlaying("Ojo_Hello"));
            GameHost.Wait(1);
            Assert.Matches("^TalkBox/contentText: Welc[a-z ]*$", BoxText);
            // A tap while the line is typing completes it instead of advancing.
            GameHost.Click("OnClick");
            Assert.Equal("TalkBox/contentText: Welcome to the town, traveller.", BoxText);
            // The first tap moves on to the next line and the second completes it, the same
            // two-step pattern as the first line.
            GameHost.Click("OnClick");
            GameHost.Click("OnClick");
            Assert.Equal("TalkBox/contentText: The dungeon lies beyond the gate.", BoxText);
            // After the last line a tap shows the chapter cut-in, and the next tap dismisses it.
            GameHost.Click("OnClick");
            Assert.Contains("CutIn/cutInText: Chapter 1", GameHost.Screen());
            GameHost.Click("OnClick");
            Assert.DoesNotContain("Chapter 1", GameHost.Screen());
            TapThroughTalk();
            // With the talk over, no object answers OnClick.
            Assert.Equal("nothing to click: OnClick", GameHost.Click("OnClick"));
            // Finishing the talk records both its CG and the talk itself as opened in system data.
            Assert.True(GameDataManager.I.System.GetCgOpened(StreetCg));
            Assert.True(GameDataManager.I.System.GetTalkOpended("Talk_Street_01"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LogShowsTheLinesSoFarInOrderOverTheTalkAndTheNextTalkStartsItEmpty()
        {
            Boot();
            GameDataManager.I.CreatePlayerData();
            GameTalkManager.I.TryStartTalkAsync(GameTalkCondition.TalkLocation.Street);
            // Five taps follow the same sequence as the first test, up to dismissing the cut-in,
            // so the log must hold exactly the two spoken lines, each under its speaker name.
            for (int i = 0; i < 5; i++) GameHost.Click("OnClick");
            GameHost.Click("OnClickLog");
            Assert.Contains("  logRoot/logTextPrefab(Clone): Ojo\nWelcome to the town, traveller.\n  logRoot/logTextPrefab(Clone): Ojo\nThe dungeon lies beyond the gate.\n", GameHost.Screen());
            // While the log is open it covers the talk, so the talk's OnClick cannot be reached.
            Assert.Equal("nothing to click: OnClick", GameHost.Click("OnClick"));
            GameHost.Click("OnClickClose");
            Assert.DoesNotContain("logRoot", GameHost.Screen());
            // Closing the log returns to the talk box, which now shows the following line.
            Assert.Equal("TalkBox/contentText: Come back in one piece.", BoxText);
            TapThroughTalk();
            // In a new talk the log opens with no entries, so the previous talk's lines are gone.
            GameTalkManager.I.StartTargetTalk(new[] { "Talk_Battle_01" });
            GameHost.Click("OnClickLog");
            Assert.Equal("nothing to click: OnClick", GameHost.Click("OnClick"));
            Assert.DoesNotContain("logRoot", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AutoModeAdvancesSkipAsksThenEndsTheTalkAndTheNextTalkStillTypes()
        {
            Boot();
            GameDataManager.I.CreatePlayerData();
            GameTalkManager.I.TryStartTalkAsync(GameTalkCondition.TalkLocation.Street);
            // The audio button toggles voice mute, and the setting is stored in system data.
            GameHost.Click("TalkBox/OnClickAudio");
            Assert.True(GameDataManager.I.System.GetVoiceMute());
            GameHost.Click("AutoButton/SetState", "true");
            // Auto mode with three seconds of waiting must have advanced past the first line
            // without any tap.
            GameHost.Wait(3);
            Assert.StartsWith("TalkBox/contentText: The", BoxText);
            GameHost.Click("OnClickSkip");
            Assert.Contains("Skip this talk?", GameHost.Screen());
            // Confirming the skip ends the talk at once, so the talk box disappears.
            GameHost.Click("OnClickYes");
            Assert.Null(BoxText);
            GameTalkManager.I.StartTargetTalk(new[] { "Talk_Battle_01" });
            GameHost.Wait(1);
            // The voice mute set earlier still applies in the next talk, so its voice clip is not
            // audible.
            Assert.False(VoicePlaying("Ojo_Laugh"));
            Assert.StartsWith("TalkBox/contentText: You", BoxText);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheOptionsTextPreviewTypesItsMessageAgainInANewLanguage()
        {
            Boot();
            GameHost.Click("OptionMenuButtonParts");
            GameHost.Click("OnAutoSpeedChanged", "0");
            GameHost.Click("OnDisplaySpeedChanged", "1");
            // The preview box as the Options prefab holds it: a talk box in test mode.
            var preview = new GameObject("Preview");
            // The object stays inactive while it is wired, so Unity runs the controller's Awake
            // and OnEnable only after its private fields are set.
            preview.SetActive(false);
            preview.transform.SetParent(GameUiManager.I.FocusedDialog.transform, false);
            var box = preview.AddComponent<GALDARA.Talk.TalkBoxController>();
            // Sets the private autoTestMode flag, which the options prefab's preview box is also
            // given.
            typeof(GALDARA.Talk.TalkBoxController).GetField("autoTestMode", Hidden).SetValue(box, true);
            var text = new GameObject("contentText").AddComponent<Text>();
            text.transform.SetParent(preview.transform, false);
            typeof(GALDARA.Talk.TalkBoxController).GetField("contentText", Hidden).SetValue(box, text);
            preview.SetActive(true);
            // Two seconds is long enough for the whole preview message to finish typing.
            GameHost.Wait(2);
            Assert.Contains("Preview/contentText: This is how the text will be shown.\n", GameHost.Screen());
            // Switching language makes the preview type its message again in the new language.
            GameHost.Click("OnClickLanguage", "0");
            Assert.Contains("Preview/contentText: テキストはこのように表示されます。\n", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ARunStartsWithItsTalkOnceAndMarksItRead()
        {
            Boot();
            GameDataManager.I.CreatePlayerData();
            // Creating Normal run data before the scene change makes the dungeon scene open with
            // the Normal entry talk.
            GameDataManager.I.Player.CreateIngameData(MapDifficulty.Normal);
            GameSceneManager.I.ChangeScene(GameSetting.Scene.GameSceneType.InGameMain);
            // The wait covers the scene load and the typing of the single line.
            GameHost.Wait(8);
            Assert.Equal("TalkBox/contentText: Step carefully in there.", BoxText);
            GameHost.Click("TalkBox/OnClick");
            Assert.Null(BoxText);
            // Closing the talk marks it read in player data.
            Assert.True(GameDataManager.I.Player.GetTalkIsRead("Talk_NormalIn_01"));
            // A second try for the same location starts nothing, because the talk is already read.
            GameTalkManager.I.TryStartTalkAsync(GameTalkCondition.TalkLocation.NormalIn);
            GameHost.Wait(3);
            Assert.Null(BoxText);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GalleryShowsOpenedCgsAndPagesTheBigImageThroughOpenedOnesOnly()
        {
            Boot();
            // Only the street CG is opened, so gallery items past the first are locked.
            GameDataManager.I.System.SetCgOpened(StreetCg);
            var datas = BaseData.GetAllData<GalleryData>();
            var parts = TitleParts<GalleryButtonParts>();
            // Fills the private list that the gallery button would otherwise have prepared, so
            // that OpenBigImage, invoked below by reflection, works on the same data.
            typeof(GalleryButtonParts).GetField("galleryDatas", Hidden).SetValue(parts, datas);
            var gallery = OpenFromTitle<GalleryDialog>(parts, "galleryDialogPrefab");
            gallery.SetUp(datas, d => typeof(GalleryButtonParts).GetMethod("OpenBigImage", Hidden).Invoke(parts, new object[] { d }));
            gallery.Open();
            GameHost.Wait(1);
            var items = gallery.GetComponentsInChildren<GalleryItem>();
            // Clicking a locked item opens no big image.
            items[1].OnClick();
            Assert.DoesNotContain("GalleryBigImageDialog", GameHost.Screen());
            items[0].OnClick();
            GameHost.Wait(1);
            Assert.Contains("GalleryBigImageDialog", GameHost.Screen());
            var big = (GalleryBigImageDialog)typeof(GalleryButtonParts).GetField("galleryBigImageDialog", Hidden).GetValue(parts);
            var image = (Image)typeof(GalleryBigImageDialog).GetField("bigCgImage", Hidden).GetValue(big);
            Assert.Equal("Cg_Street_01", image.sprite.name);
            // With only one CG opened, paging right stays on the same image.
            GameHost.Click("OnClickRight");
            Assert.Equal("Cg_Street_01", image.sprite.name);
            // Whether a CG is opened is checked at paging time, so opening the battle CG now lets
            // the next right page reach it.
            GameDataManager.I.System.SetCgOpened("Talk/Cg/Cg_Battle_01");
            GameHost.Click("OnClickRight");
            Assert.Equal("Cg_Battle_01", image.sprite.name);
            // The middle button closes the big image dialog.
            GameHost.Click("OnClickMiddle");
            GameHost.Wait(1);
            Assert.DoesNotContain("GalleryBigImageDialog", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MemoryReplaysAnOpenedTalkOnly()
        {
            Boot();
            // Only the street talk is opened, so only the first memory item can replay.
            GameDataManager.I.System.SetTalkOpended("Talk_Street_01");
            var memory = OpenFromTitle<MemoryDialog>(TitleParts<MemoryButtonParts>(), "memoryDialogPrefab");
            memory.SetUp(BaseData.GetAllData<MemoryData>());
            memory.Open();
            GameHost.Wait(1);
            var items = memory.GetComponentsInChildren<MemoryItem>();
            items[1].OnClick();
            GameHost.Wait(1);
            Assert.Null(BoxText);
            items[0].OnClick();
            GameHost.Wait(1);
            Assert.StartsWith("TalkBox/contentText: Welc", BoxText);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
