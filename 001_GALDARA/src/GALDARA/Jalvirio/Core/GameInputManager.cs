/*
 * Blocks and unblocks four kinds of input by reference counting, so several callers can each block
 * input independently. Each disable raises that type's counter, and the input module is switched
 * off only when the counter goes from 0 to 1. Each enable lowers it, and the module is switched
 * back on only when it returns to 0. Every disable therefore needs a matching enable. Setup must
 * run before any counter method, because it creates the dictionary they use, and ResetInput drops
 * every counter at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// RequireComponent keeps a StandaloneInputModule on the same object, which the InputModule
    /// getter finds lazily.
    /// </summary>
    [RequireComponent(typeof(StandaloneInputModule))]
    public class GameInputManager : MonoBehaviour
    {
        [SerializeField]
        private StandaloneInputModule inputModule;
        public StandaloneInputModule InputModule => inputModule != null ? inputModule : (inputModule = GetComponent<StandaloneInputModule>());

        /// <summary>
        /// 入力をブロックしている対象ごとのカウンター
        /// </summary>
        private Dictionary<InputBlockType, uint> blockerCounters;

        public static bool IsValid => Singleton<GameGlobalManagerBase>.IsValid() && Singleton<GameGlobalManagerBase>.I.Input;

        public static GameInputManager I
        {
            get
            {
                if (!Singleton<GameGlobalManagerBase>.IsValid())
                    return null;

                return Singleton<GameGlobalManagerBase>.I.Input;
            }
        }

        /// <summary>
        /// Also turns multi-touch off; the dictionary capacity is the number of InputBlockType
        /// names.
        /// </summary>
        public IEnumerator Setup()
        {
            // マルチタッチを禁止する
            SetMultiTouchEnabled(false);

            // カウンターを作る
            blockerCounters = new Dictionary<InputBlockType, uint>(Enum.GetNames(typeof(InputBlockType)).Length);
            yield break;
        }

        /// <summary>
        /// マルチタッチの設定を更新する
        /// </summary>
        public void SetMultiTouchEnabled(bool enable)
        {
            // Input here is UnityEngine.Input, since this class has no member of that name.
            Input.multiTouchEnabled = enable;
        }

        /// <summary>
        /// Pointerの入力を制御する
        /// </summary>
        /// <param name="enable"></param>
        public void SetPointerInputEnable(bool enable)
        {
            // Enabling lowers the counter and disabling raises it, so the bool does not map
            // straight onto the module's state.
            if (enable)
                SubInputCounter(InputBlockType.Pointer);
            else
                AddInputCounter(InputBlockType.Pointer);
        }

        /// <summary>
        /// Dragの入力を制御する
        /// </summary>
        public void SetDragInputEnable(bool enable)
        {
            if (enable)
                SubInputCounter(InputBlockType.Drag);
            else
                AddInputCounter(InputBlockType.Drag);
        }

        /// <summary>
        /// UIの入力を制御する
        /// </summary>
        public void SetUiInputEnable(bool enable)
        {
            if (enable)
                SubInputCounter(InputBlockType.Ui);
            else
                AddInputCounter(InputBlockType.Ui);
        }

        /// <summary>
        /// Modelの入力を制御する
        /// </summary>
        public void SetModelInputEnable(bool enable)
        {
            if (enable)
                SubInputCounter(InputBlockType.Model);
            else
                AddInputCounter(InputBlockType.Model);
        }

        /// <summary>
        /// 入力を制御する
        /// </summary>
        public void SetInputEnable(bool enable)
        {
            // Moves all four counters together. After SetInputEnable(false) and then
            // SetUiInputEnable(false), Ui stands at 2 and stays blocked until two enables arrive.
            if (enable)
            {
                SubInputCounter(InputBlockType.Pointer);
                SubInputCounter(InputBlockType.Drag);
                SubInputCounter(InputBlockType.Ui);
                SubInputCounter(InputBlockType.Model);
            }
            else
            {
                AddInputCounter(InputBlockType.Pointer);
                AddInputCounter(InputBlockType.Drag);
                AddInputCounter(InputBlockType.Ui);
                AddInputCounter(InputBlockType.Model);
            }
        }

        /// <summary>
        /// 入力をリセットする
        /// </summary>
        public void ResetInput()
        {
            // Forces every type back on and forgets all counts, so enable calls that were still
            // pending afterwards find no entry and are ignored.
            InputModule.SetInputEnable(InputBlockType.Pointer, true);
            InputModule.SetInputEnable(InputBlockType.Drag, true);
            InputModule.SetInputEnable(InputBlockType.Ui, true);
            InputModule.SetInputEnable(InputBlockType.Model, true);
            blockerCounters.Clear();
        }

        /// <summary>
        /// 指定した入力がブロックされているか
        /// </summary>
        public bool IsBlocking(InputBlockType target)
        {
            return InputModule.IsBlocking(target);
        }

        /// <summary>
        /// いずれかの入力がブロックされているか
        /// </summary>
        public bool IsInputBlocking()
        {
            return InputModule.IsInputBlocking();
        }

        /// <summary>
        /// カウンターの値を取得する
        /// </summary>
        /// <param name="inputBlockType"></param>
        /// <returns></returns>
        private uint GetInputCounter(InputBlockType inputBlockType)
        {
            // Gives 0 when the type has no entry yet, because TryGetValue leaves the out value at
            // its default.
            uint counter = 0;
            blockerCounters.TryGetValue(inputBlockType, out counter);
            return counter;
        }

        /// <summary>
        /// カウンタをプラスする
        /// </summary>
        /// <param name="inputBlockType"></param>
        private void AddInputCounter(InputBlockType inputBlockType)
        {
            // The first block of a type creates its entry at 0, so the increment below starts from
            // a known value.
            if (!blockerCounters.ContainsKey(inputBlockType))
                blockerCounters.Add(inputBlockType, 0);

            blockerCounters[inputBlockType]++;

            // Two disables in a row give counts 1 and then 2, and only the first one reaches the
            // module.
            if (blockerCounters[inputBlockType] == 1)
                InputModule.SetInputEnable(inputBlockType, false);
        }

        /// <summary>
        /// カウンタをマイナスする
        /// </summary>
        /// <param name="inputBlockType"></param>
        private void SubInputCounter(InputBlockType inputBlockType)
        {
            // An enable for a type that was never blocked, or that was cleared by ResetInput, does
            // nothing.
            if (!blockerCounters.ContainsKey(inputBlockType))
                return;

            // The counter is a uint, so it is only lowered from 1 or more; at 0 an error is logged
            // and the value is left at 0.
            if (blockerCounters[inputBlockType] >= 1)
                blockerCounters[inputBlockType]--;
            else
                Debug.LogErrorFormat("[GameInputManager - SubInputCounter] The counter can't be < 0 ! (CouterType is {0}", inputBlockType.ToString());

            // This check also runs after the logged-error case, so a surplus enable turns the
            // module on again.
            if (blockerCounters[inputBlockType] == 0)
                InputModule.SetInputEnable(inputBlockType, true);
        }
    }
}
