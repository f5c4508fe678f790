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
            // A boot is a new process: the game's static save cache starts empty, as it would.
            foreach (var cache in typeof(SaveDataUtility).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                (cache.GetValue(null) as System.Collections.IDictionary)?.Clear();
            Resources.RootFolder = Resources.RootFolder;
            Scenes.Register();
            SceneManager.LoadScene("Common");
            Engine.Run(SettleSeconds);
        }

        private static void OnQuit() => QuitRequested = true;

        public static void Wait(float seconds) => Engine.Run(seconds);

        /// <summary>Clicks a part slot of the current layout by its enum name, or a public handler of an open dialog or part
        /// (OBJECT/HANDLER picks the one on the object of that name or showing that text, e.g. skillDataButton0/OnClick, Battle/OnClickButton).</summary>
        public static string Click(string name, string argument = null)
        {
            var input = GameInputManager.I;
            if (input != null && (input.IsBlocking(InputBlockType.Ui) || input.IsBlocking(InputBlockType.Pointer)))
                return "refused: input is blocked";
            var front = Front();
            var layout = CurrentLayout();
            if (layout != null && argument == null && Enum.GetNames(layout.UiPartsEnumType).Contains(name))
            {
                if (front != null) return $"refused: {front.GetType().Name} is in front";
                var index = (int)Enum.Parse(layout.UiPartsEnumType, name);
                var root = ((RectTransform[])typeof(UiLayoutBase).GetField("uiPartsRoot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(layout))[index];
                var button = root?.GetComponentInChildren<Button>(true);
                if (root != null && !Visible(root.gameObject) || button != null && !(Visible(button.gameObject) && button.interactable))
                    return $"refused: {name} is hidden or not interactable";
                var onClick = layout.GetType().GetMethod("OnClick", new[] { typeof(int) });
                if (onClick != null) Invoke(onClick, layout, new object[] { index });
                else Invoke(layout.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string) }, null),
                    layout, new object[] { name + "OnClick" });
                return null;
            }
            var slash = name.IndexOf('/');
            var objectName = slash > 0 ? name.Substring(0, slash) : null;
            name = name.Substring(slash + 1);
            string refused = null;
            foreach (var target in Clickables())
            {
                if (front != null && !target.transform.IsChildOf(front.transform)) continue;
                if (objectName != null && target.gameObject.name != objectName && !target.GetComponentsInChildren<Text>().Any(t => t.text == objectName)) continue;
                var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (argument == null ? 0 : 1) && m.DeclaringType.Assembly == typeof(GameGlobalManagerBase).Assembly);
                if (method == null) continue;
                var button = HandlerButton(target, name);
                if (button != null && !(Visible(button.gameObject) && button.interactable))
                {
                    refused = $"refused: {button.name} is hidden or not interactable";
                    continue;
                }
                Invoke(method, target, argument == null ? null : new[] { Convert(argument, method.GetParameters()[0].ParameterType) });
                return null;
            }
            return refused ?? $"nothing to click: {name}";
        }

        /// <summary>Calls a click handler; an exception in it is logged as Unity's console would, and the game goes on.</summary>
        private static void Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e.InnerException);
            }
            Engine.Run(SettleSeconds);
        }

        /// <summary>The button that a handler sits behind, as the prefab wires them: the button field whose name
        /// (less "Button") the handler's name (less "Button") ends with (OnClickGetItem: itemButton, OnClickGetSkillButton: getSkillButton).</summary>
        private static Button HandlerButton(Component target, string handler)
        {
            var field = target.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).FirstOrDefault(f =>
                f.FieldType == typeof(Button) && f.Name != "button" && handler.Replace("Button", "").EndsWith(f.Name.Replace("Button", ""), StringComparison.OrdinalIgnoreCase));
            return field?.GetValue(target) as Button;
        }

        public static bool TalkInFront => Front() is GALDARA.Talk.TalkSystem;

        /// <summary>What takes the clicks, as Unity's raycast would: the focused or newest open dialog, else the talk log while it shows, else the talk while its box or cut-in shows.</summary>
        private static Component Front()
        {
            var shown = AllObjects().Where(Visible).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
            var focused = GameUiManager.I?.FocusedDialog;
            if (focused && Visible(focused.gameObject)) return focused;
            return (Component)shown.OfType<DialogBase>().OrderByDescending(d => d.GetInstanceID()).FirstOrDefault()
                ?? (Component)shown.OfType<GALDARA.Talk.TalkLogController>().FirstOrDefault()
                ?? (shown.Any(c => c is GALDARA.Talk.TalkBoxController || c is GALDARA.Talk.TalkCutInController) ? GALDARA.Talk.TalkSystem.I : null);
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

        /// <summary>The screen as text: scene, layout, dialogs, visible texts, toggles and sliders, pictures (by their sprite's name), BGM and window.</summary>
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
                foreach (var button in go.GetComponents<Button>()) if (!button.interactable) sb.AppendLine($"  {Path(go)}: (disabled)");
                foreach (var image in go.GetComponents<Image>()) if (image.sprite) sb.AppendLine($"  {Path(go)}: <{image.sprite.name}>");
                foreach (var sprite in go.GetComponents<SpriteRenderer>()) if (sprite.sprite) sb.AppendLine($"  {Path(go)}: <{sprite.sprite.name}>");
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
