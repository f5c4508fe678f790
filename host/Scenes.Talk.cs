// The Talk scene: the talk manager holding the talks that ship with the game, and the talk system with its box and controllers.
using System.Reflection;
using GALDARA.Jalvirio.Core;
using GALDARA.Talk;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterTalk() => SceneManager.SetBuilder("Talk", _ =>
        {
            Filler.Root<GameTalkManager>(new SceneTable { ["GameTalkManager.gameTalkAssets"] = Resources.LoadAll<GameTalkAsset>("GameTalkAsset") });
            // The box's switch buttons sit before the box, so they wake first (the box then replaces the audio button's listeners).
            var table = new SceneTable();
            var system = Filler.Root<TalkSystem>(table);
            table["TalkBoxController.autoButton"] = Filler.Make("AutoButton", system.transform, typeof(UiSwitchButton), false, 1);
            table["TalkBoxController.audioButton"] = Filler.Make("AudioButton", system.transform, typeof(UiSwitchButton), false, 1);
            var box = Filler.Make("TalkBox", system.transform, typeof(TalkBoxController), false, 1);
            Field(system, "talkBoxes").SetValue(system, new[] { (TalkBoxController)box });
            OwnCanvas(box);
            OwnCanvas(Filler.Make("CutIn", system.transform, typeof(TalkCutInController), false, 1));
            OwnCanvas(Filler.Make("Log", system.transform, typeof(TalkLogController), false, 1));
        });

        /// <summary>The canvas that shows and hides the whole object sits on the object itself.</summary>
        private static void OwnCanvas(Component c)
        {
            var field = Field(c, "canvas");
            Object.DestroyImmediate(((Component)field.GetValue(c)).gameObject);
            field.SetValue(c, c.gameObject.AddComponent<Canvas>());
        }

        private static FieldInfo Field(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    }
}
