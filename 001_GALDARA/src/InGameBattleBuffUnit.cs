/*
 * Shows one active buff in the battle UI. SetUp stores the buff data and its icon, and
 * UpdateHoldTurn refreshes the counter text according to the buff's display type, hiding the whole
 * unit once the buff has run out. A click opens a common dialog with the buff's description. SetUp
 * must run before OnClick, since OnClick reads Data.
 */
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class InGameBattleBuffUnit : MonoBehaviour
{
    public BuffData Data { get; private set; }
    
    [SerializeField] 
    private Image buffIcon;

    [SerializeField] 
    private Text holdTurnText;

    public void SetUp(BuffData buffData)
    {
        Data = buffData;
        buffIcon.sprite = Data.BuffIcon;
    }

    public void UpdateHoldTurn(BuffData buffData,int holdTurn,int chargeValue)
    {
        switch (buffData.GetDisplayType)
        {
            case BuffData.DisplayType.None:
                holdTurnText.gameObject.SetActiveCheck(false);
                break;
            case BuffData.DisplayType.Turn:
                holdTurnText.gameObject.SetActiveCheck(true);
                // A hold turn of -1 shows the infinity sign instead of a number.
                if (holdTurn == -1)
                {
                    holdTurnText.text = "∞";
                }
                else
                    holdTurnText.text = holdTurn.ToString();
                break;
            case BuffData.DisplayType.Charge:
                holdTurnText.gameObject.SetActiveCheck(true);
                if (chargeValue <= 0)
                {
                    holdTurnText.text = "0";
                    // A charge buff with no charge left hides the whole unit, not only its text.
                    gameObject.SetActiveCheck(false);
                }
                else
                {
                    holdTurnText.text = chargeValue.ToString();
                }
                break;
        }

        // This check applies to every display type: a hold turn of 0 or below hides the unit,
        // except -1, which keeps it shown. For example, holdTurn 0 hides it and holdTurn -1 leaves
        // it visible.
        if (holdTurn <= 0 && holdTurn != -1)
        {
            gameObject.SetActiveCheck(false);
        }
    }

    public void OnClick()
    {
        GameUiManager.I.OpenCommonDialog(MessageType.None, Data.BuffDescription, UiCommonDialog.ButtonType.OK, null, null);
    }
}
