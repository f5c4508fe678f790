using UnityEngine;

/// <summary>
/// Helpers shared by the game's screens.
/// </summary>
public static class GameUtility
{
    /// <summary>
    /// Where an object seen by worldCamera appears inside parent, a rect on the canvas seen by
    /// uiCanvasCamera, in parent's local coordinates.
    /// </summary>
    public static Vector3 GetCanvasPos(Transform worldTransform, RectTransform parent, Camera worldCamera, Camera uiCanvasCamera)
    {
        var screenPos = RectTransformUtility.WorldToScreenPoint(worldCamera, worldTransform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPos, uiCanvasCamera, out var localPos);
        return localPos;
    }
}
