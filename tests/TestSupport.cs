using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Boots the game through the host into a fresh save folder.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "galdara-test-" + Guid.NewGuid().ToString("N"));

        protected string Boot()
        {
            Host.GameHost.Boot(SaveFolder);
            return Host.GameHost.Screen();
        }

        /// <summary>Taps through the talk in front, as a player would.</summary>
        protected static void TapThroughTalk()
        {
            for (int i = 0; i < 30 && Host.GameHost.TalkInFront; i++) Host.GameHost.Click("OnClick");
        }

        public void Dispose()
        {
            if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
        }
    }
}
