// The host does Unity's part: it boots the Common scene, runs frames, delivers clicks and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class GameHost
    {
        /// <summary>Simulated seconds that pass after each command, so that transitions finish.</summary>
        public const float SettleSeconds = 3f;

        public static bool QuitRequested { get; private set; }

        /// <summary>Starts the game from the Common scene, as the boot scene of the game would, saving under saveFolder.</summary>
        public static void Boot(string saveFolder)
        {
            Engine.Reset();
            QuitRequested = false;
            Application.quitting -= OnQuit;
            Application.quitting += OnQuit;
            PlayerPrefs.Folder = saveFolder;
            Resources.RootFolder = Resources.RootFolder;
            Scenes.Register();
            SceneManager.LoadScene("Common");
            Engine.Run(SettleSeconds);
        }

        private static void OnQuit() => QuitRequested = true;

        public static void Wait(float seconds) => Engine.Run(seconds);

        /// <summary>Clicks a part slot of the current layout by its enum name, or a public handler of an open dialog or part.</summary>
        public static string Click(string name, string argument = null)
        {
            var input = GameInputManager.I;
            if (input != null && (input.IsBlocking(InputBlockType.Ui) || input.IsBlocking(InputBlockType.Pointer)))
                return "refused: input is blocked";
            var layout = CurrentLayout();
            if (layout != null && argument == null && Enum.GetNames(layout.UiPartsEnumType).Contains(name))
            {
                var index = (int)Enum.Parse(layout.UiPartsEnumType, name);
                var onClick = layout.GetType().GetMethod("OnClick", new[] { typeof(int) });
                if (onClick != null) onClick.Invoke(layout, new object[] { index });
                else layout.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string) }, null)
                    .Invoke(layout, new object[] { name + "OnClick" });
                Engine.Run(SettleSeconds);
                return null;
            }
            foreach (var target in Clickables())
            {
                var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (argument == null ? 0 : 1) && m.DeclaringType.Assembly == typeof(GameGlobalManagerBase).Assembly);
                if (method == null) continue;
                var args = argument == null ? null : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
                method.Invoke(target, args);
                Engine.Run(SettleSeconds);
                return null;
            }
            return $"nothing to click: {name}";
        }

        private static object Convert(string text, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, text);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static UiLayoutBase CurrentLayout() => GameSceneManager.I?.CurrentMainScene?.UiManager?.CurrentUiLayout;

        /// <summary>Visible game components, the focused dialog first and newer objects before older ones.</summary>
        private static IEnumerable<MonoBehaviour> Clickables()
        {
            var all = AllObjects().Where(Visible).SelectMany(g => g.GetComponents<MonoBehaviour>()).Reverse().ToList();
            var focused = GameUiManager.I?.FocusedDialog;
            if (focused) all.Insert(0, focused);
            return all;
        }

        private static IEnumerable<GameObject> AllObjects()
        {
            for (int i = 0; i < SceneManager.sceneCount; i++)
                foreach (var root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                    foreach (var t in Tree(root.transform))
                        yield return t.gameObject;
        }

        private static IEnumerable<Transform> Tree(Transform t)
        {
            yield return t;
            foreach (Transform child in t)
                foreach (var d in Tree(child)) yield return d;
        }

        /// <summary>Shown on screen: active, and no canvas above it is switched off.</summary>
        public static bool Visible(GameObject go)
        {
            if (!go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
            }
            return true;
        }

        /// <summary>The screen as text: scene, layout, dialogs, visible texts, toggles and sliders, BGM and window.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            var scene = GameSceneManager.I?.CurrentMainScene;
            sb.AppendLine($"scene: {(scene ? scene.SceneType.ToString() : "-")}");
            var layout = CurrentLayout();
            sb.AppendLine($"layout: {(layout ? Enum.GetName(scene.UiManager.UiLayoutEnumType, layout.GetUiLayoutEnumIndex()) : "-")}");
            var visible = AllObjects().Where(Visible).ToList();
            var dialogs = visible.SelectMany(g => g.GetComponents<DialogBase>()).Select(d => d.GetType().Name).ToList();
            sb.AppendLine($"dialogs: {(dialogs.Count > 0 ? string.Join(", ", dialogs) : "-")}");
            foreach (var go in visible)
            {
                foreach (var text in go.GetComponents<Text>())
                    if (!string.IsNullOrEmpty(text.text)) sb.AppendLine($"  {Path(go)}: {text.text}");
                foreach (var text in go.GetComponents<TMPro.TMP_Text>())
                    if (!string.IsNullOrEmpty(text.text)) sb.AppendLine($"  {Path(go)}: {text.text}");
                foreach (var toggle in go.GetComponents<Toggle>()) sb.AppendLine($"  {Path(go)}: [{(toggle.isOn ? "x" : " ")}]");
                foreach (var slider in go.GetComponents<Slider>()) sb.AppendLine($"  {Path(go)}: {slider.value.ToString("0.##", CultureInfo.InvariantCulture)}");
            }
            var bgm = AllObjects().SelectMany(g => g.GetComponents<AudioSource>()).Where(a => a.isPlaying && a.loop && a.clip).Select(a => a.clip.name).ToList();
            sb.AppendLine($"bgm: {(bgm.Count > 0 ? string.Join(", ", bgm) : "-")}");
            sb.AppendLine($"window: {UnityEngine.Screen.width}x{UnityEngine.Screen.height}{(UnityEngine.Screen.fullScreen ? " full screen" : "")}");
            return sb.ToString();
        }

        private static string Path(GameObject go)
        {
            var parent = go.transform.parent;
            return parent == null ? go.name : $"{parent.name}/{go.name}";
        }
    }
}
