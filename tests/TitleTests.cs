using GALDARA.Jalvirio.Core;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TitleTests : GameTest
    {
        [Fact]
        public void BootShowsTheTitleMenuWithoutContinueWhenNoSaveExists()
        {
            var screen = Boot();
            Assert.Contains("scene: Title", screen);
            Assert.Contains("New Game", screen);
            Assert.Contains("Options", screen);
            Assert.DoesNotContain("Continue", screen);
            Assert.StartsWith("refused", GameHost.Click("ContinueGameButtonParts"));
            Assert.Contains("bgm: BGM1", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void DialogFocusReportsEachCompletionOnceAndClosingAllLeavesNothingFocused()
        {
            Boot();
            GameHost.Click("OptionMenuButtonParts");
            var ui = GameUiManager.I;
            var options = ui.FocusedDialog;
            // The exit question over the Options, as the run's Options opens its retire question.
            ui.OpenCommonDialog(MessageType.ExitGameTitle, MessageType.ExitGameContent, UiCommonDialog.ButtonType.YesAndNo);
            GameHost.Wait(1);
            var question = ui.FocusedDialog;
            var calls = 0;
            // Handing focus over reports completion.
            ui.SwitchFocuseDialog(question, options, () => calls++);
            ui.SwitchFocuseDialog(options, question, () => calls++);
            Assert.Equal(2, calls);
            // Closing all from the question closes both, calls back once and leaves nothing focused.
            question.Close(DialogBase.UiCloseBehavior.CloseAll, () => calls++);
            GameHost.Wait(1);
            Assert.Equal(3, calls);
            Assert.True(ui.FocusedDialog == null);
            Assert.Contains("dialogs: -", GameHost.Screen());
            // Releasing the only focused dialog reports completion, as closing it does.
            GameHost.Click("OptionMenuButtonParts");
            ui.ReleaseFocuseDialog(DialogBase.UiCloseBehavior.Back, ui.FocusedDialog, () => calls++, null);
            Assert.Equal(4, calls);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
