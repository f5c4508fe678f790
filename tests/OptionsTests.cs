/*
 * Drives the options and exit menus through the host's clicks and reads back the rendered screen
 * text to check that each setting takes effect at once and survives a second Boot. A second Boot
 * in a test stands for a restart, so every check after it reads what the saved settings restore.
 * BgmVolume finds the one looping source that is playing in any loaded scene and reports its
 * volume.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class OptionsTests : GameTest
    {
        /// <summary>
        /// Searches inactive children too; Single throws when no looping source is playing, or more
        /// than one is, so the test fails if the background music stops or doubles.
        /// </summary>
        private static float BgmVolume() => Enumerable.Range(0, SceneManager.sceneCount)
            .SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects())
            .SelectMany(g => g.GetComponentsInChildren<AudioSource>(true)).Single(a => a.isPlaying && a.loop).volume;

        [Fact]
        public void OptionsSaveEachSettingAtOnceTakeEffectAndShowItAfterARestart()
        {
            Boot();
            GameHost.Click("OptionMenuButtonParts");
            var screen = GameHost.Screen();
            Assert.Contains("dialogs: SystemSettingDialog", screen);
            Assert.Contains("(Clone)/English: [x]", screen);
            Assert.Contains("(Clone)/Size_1080: [x]", screen);
            GameHost.Click("OnMainVolumeChanged", "0.5");
            GameHost.Click("OnBGMVolumeChanged", "0.4");
            // The music volume is main times BGM: 0.5 × 0.4 = 0.2, compared to three decimal
            // places.
            Assert.Equal(0.2f, BgmVolume(), 3);
            GameHost.Click("OnSeVolumeChanged", "0.3");
            GameHost.Click("OnAutoSpeedChanged", "0.7");
            GameHost.Click("OnDisplaySpeedChanged", "0.9");
            // Index 0 is the 720 size, as the Size_720 check after the restart shows, so the
            // window becomes 1280x720.
            GameHost.Click("OnWindowSizeSettingChanged", "0");
            GameHost.Click("OnFullScreenSettingChanged", "True");
            Assert.Contains("window: 1280x720 full screen", GameHost.Screen());

            // The second Boot acts as the restart, so the window size and full screen must come
            // back from the save.
            Assert.Contains("window: 1280x720 full screen", Boot());
            Assert.Equal(0.2f, BgmVolume(), 3);
            GameHost.Click("OptionMenuButtonParts");
            screen = GameHost.Screen();
            foreach (var shown in new[] { "mainVolumeSlider: 0.5", "bgmVolumeSlider: 0.4", "seVolumeSlider: 0.3", "autoNextPageSpaceTimeSlider: 0.7",
                "autoDisplaySpaceTimeSlider: 0.9", "Size_720: [x]", "Size_1080: [ ]", "fullScreenToggle: [x]" })
                Assert.Contains(shown, screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ChoosingJapaneseTurnsOpenTextsJapaneseAndIsKeptAfterARestart()
        {
            Boot();
            GameHost.Click("OptionMenuButtonParts");
            // Language index 0 picks Japanese.
            GameHost.Click("OnClickLanguage", "0");
            var screen = GameHost.Screen();
            Assert.Contains("NewGameButtonParts/Label: ニューゲーム", screen);
            Assert.Contains("(Clone)/Label: オプション", screen);
            Assert.Empty(Engine.Exceptions);

            Assert.Contains("NewGameButtonParts/Label: ニューゲーム", Boot());
        }

        [Fact]
        public void TheDeviceLanguageDecidesOnlyTheFirstStart()
        {
            // Application.systemLanguage is shared static state, so the finally puts English back
            // for the other tests, which read English labels.
            try
            {
                Application.systemLanguage = SystemLanguage.Korean;
                Assert.Contains("NewGameButtonParts/Label: 새 게임", Boot());
                Application.systemLanguage = SystemLanguage.Spanish;
                // The second start ignores the new device language because the choice from the
                // first start was saved.
                Assert.Contains("NewGameButtonParts/Label: 새 게임", Boot());
                Assert.Empty(Engine.Exceptions);
            }
            finally { Application.systemLanguage = SystemLanguage.English; }
        }

        [Fact]
        public void ExitAsksAndQuitsOnlyOnYes()
        {
            Boot();
            GameHost.Click("ExitGameButtonParts");
            var screen = GameHost.Screen();
            Assert.Contains("content: Quit the game?", screen);
            // No okText means the question shows as a yes/no dialog, not as a single OK notice.
            Assert.DoesNotContain("okText", screen);
            GameHost.Click("OnClickNo");
            Assert.False(GameHost.QuitRequested);
            // "dialogs: -" means no dialog remains open after No.
            Assert.Contains("dialogs: -", GameHost.Screen());
            GameHost.Click("ExitGameButtonParts");
            GameHost.Click("OnClickYes");
            Assert.True(GameHost.QuitRequested);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TurningTheFullScreenToggleOnPlaysItsClickSound()
        {
            Boot();
            GameHost.Click("OptionMenuButtonParts");
            // Roots are gathered after the options open, so the toggle found below is the one in
            // the options dialog.
            var roots = Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects()).ToList();
            // The player's tap turns the toggle on, as Unity's Toggle does on a click.
            roots.SelectMany(g => g.GetComponentsInChildren<GALDARA.Jalvirio.Core.UiAudioToggle>()).Single().isOn = true;
            // A playing, non-looping source with the ButtonClickYes clip is the one-shot click
            // sound; this search skips inactive objects.
            Assert.Contains(roots.SelectMany(g => g.GetComponentsInChildren<AudioSource>()), a => a.isPlaying && !a.loop && a.clip.name == "ButtonClickYes");
            Assert.Empty(Engine.Exceptions);
        }
    }
}
