// The start: boots the game and reads commands, one a line: click NAME [VALUE], wait SECONDS, quit.
using System;
using System.Globalization;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The first argument, if given, chooses the save folder; otherwise a galdara-host
            // folder under the user's local application data is used.
            var saveFolder = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "galdara-host");
            GameHost.Boot(saveFolder);
            Console.Write(GameHost.Screen());
            string line;
            // Stops at the end of input, when ReadLine returns null, or once the game itself has
            // asked to quit.
            while (!GameHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                string error = null;
                switch (words[0])
                {
                    case "quit":
                        return;
                    case "wait" when words.Length == 2:
                        // Read with the invariant culture, so 0.5 means half a second whatever the
                        // system locale is.
                        GameHost.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "click" when words.Length >= 2:
                        // Words past the third are ignored, and a click with only a name passes
                        // null as its value.
                        error = GameHost.Click(words[1], words.Length > 2 ? words[2] : null);
                        break;
                    default:
                        error = "commands: click NAME [VALUE], wait SECONDS, quit";
                        break;
                }
                if (error != null) Console.WriteLine(error);
                // The screen is drawn again after every command, failed ones included, but not
                // once a quit has been requested.
                if (!GameHost.QuitRequested) Console.Write(GameHost.Screen());
            }
        }
    }
}
