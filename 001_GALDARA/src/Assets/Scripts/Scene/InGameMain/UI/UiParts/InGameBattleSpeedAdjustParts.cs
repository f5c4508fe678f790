/*
 * A UI part that cycles the battle time scale through three fixed speeds with a single button.
 * OnSetUp finds the button and its label under the part root. The battle start and end events
 * listed in partsCustomEventDatas handle the rest. On start, the button is shown and the stored
 * speed index is reapplied. On end, the button is hidden and Time.timeScale is reset to 1. Each
 * click moves to the next index, and SetSpeed stores that index in system data, sets
 * Time.timeScale from the entry and refreshes the label.
 */
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Scene.InGameMain.UI.UiParts
{
    public class InGameBattleSpeedAdjustParts : UiPartsBase
    {
        class GameSpeedData
        {
            public float SpeedValue;
            public string SpeedText;
        }
        /// <summary>
        /// OnClick walks these entries in order, and the stored battle speed is an index into this
        /// array, so reordering the entries changes what a stored index means.
        /// </summary>
        readonly GameSpeedData[] gameSpeedDatas = new GameSpeedData[]
        {
            new GameSpeedData
            {
                SpeedText = $"x1",
                SpeedValue = 1f
            },
            new GameSpeedData
            {
                SpeedText = $"x1.5",
                SpeedValue = 1.5f
            },
                        new GameSpeedData
            {
                SpeedText = $"x2",
                SpeedValue = 2f
            },
        };
        #region ====命令定義====
        Text speedText;
        Button speedButton;
        int currentSpeedIndex;
        GameSpeedData currentSpeedData => gameSpeedDatas[currentSpeedIndex];
        protected override UiEventData[] partsCustomEventDatas
        {
            get
            {
                return new UiEventData[]
                {
                     new UiEventData{eventKey="OnBattleStartEventKeyEvent",targetMethod=OnBattleStart },
                     new UiEventData{eventKey="OnBattleEndEvent",targetMethod=OnBattleEnd },
                };
            }
        }

        public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
        {
            speedButton = partsRoot.GetComponentInChildren<Button>();
            speedText = speedButton.GetComponentInChildren<Text>();
            yield break;
        }
        #endregion
        #region ====獨特命令====
        public override void OnClick(UiEventNotification notification)
        {
            base.OnClick(notification);
            // Wraps after the last entry: with three entries, index 2 goes back to 0, so the cycle
            // runs x1, x1.5, x2, x1.
            currentSpeedIndex = currentSpeedIndex + 1 >= gameSpeedDatas.Length ? 0 : currentSpeedIndex + 1;
            SetSpeed(currentSpeedIndex);
        }
        #endregion

        #region ====固有命令====
        protected override void OnDestroy()
        {
            base.OnDestroy();
            ClearAndBlockSpeed();
        }
        void OnBattleStart(UiEventNotification notification)
        {
            speedButton.gameObject.SetActiveCheck(true);
            // GetBattleSpeed must return an index from 0 to 2, because SetSpeed indexes
            // gameSpeedDatas directly and treats the value as a position, not a speed.
            SetSpeed(GameDataManager.I.System.GetBattleSpeed());
        }
        void OnBattleEnd(UiEventNotification notification)
        {
            ClearAndBlockSpeed();
        }
        #endregion
        #region ====新增函式====
        void UpdateSpeedDisplay()
        {
            speedText.text = currentSpeedData.SpeedText;
        }
        /// <summary>
        /// The speed labels are fixed strings, so a language change only redraws the current one.
        /// </summary>
        protected override void UpdateTextLanguage(MessageData newMessageData)
        {
            UpdateSpeedDisplay();
        }
        void ClearAndBlockSpeed()
        {
            speedButton.gameObject.SetActiveCheck(false);
            // Restores normal time outside battle but keeps currentSpeedIndex, so the label still
            // shows the last chosen speed and a later battle start reapplies the stored one.
            Time.timeScale = 1f;
            UpdateSpeedDisplay();
        }
        void SetSpeed(int speedDataIndex)
        {
            currentSpeedIndex = speedDataIndex;
            GameDataManager.I.System.SetBattleSpeed(currentSpeedIndex);
            Time.timeScale = currentSpeedData.SpeedValue;
            UpdateSpeedDisplay();
        }
        #endregion
    }
}
