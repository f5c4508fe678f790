/*
 * Reference-counts requests to show a loading indicator, so several overlapping callers can each
 * show and hide it on their own. The indicator is activated on the first show and deactivated only
 * when the count drops back to zero, so every ShowLoadingSymbol call must be paired with one
 * HideLoadingSymbol call.
 */
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// ゲーム内通用シンボル管理処理
    /// </summary>
    public class GameCommonSymbol : MonoBehaviour
    {
        /// <summary>ローディング表示の画像</summary>
        [SerializeField] private GameObject loadingSymbol;

        /// <summary>ローディング表示ON/OFFのカウント</summary>
        private uint loadingSymbolCounter;

        /// <summary>
        /// ローディング表示する.
        /// </summary>
        public void ShowLoadingSymbol()
        {
            // Only the first of several nested requests activates the object; later ones just
            // raise the count.
            if (loadingSymbolCounter == 0)
            {
                loadingSymbol.SetActiveCheck(true);
            }
            loadingSymbolCounter++;
        }

        /// <summary>
        /// ローディング表示を隠す.
        /// </summary>
        public void HideLoadingSymbol()
        {
            // An unmatched hide is logged and ignored, so the unsigned counter cannot wrap around
            // to its maximum value.
            if (loadingSymbolCounter == 0)
            {
                Debug.LogError("[GameUiManager - HideLoadingSymbol] The symbol counter can't be < 0 !");
                return;
            }
            loadingSymbolCounter--;
            if (loadingSymbolCounter == 0)
            {
                loadingSymbol.SetActiveCheck(false);
            }
        }
    }
}
