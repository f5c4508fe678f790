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
            Assert.Contains("bgm: BGM1", screen);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
