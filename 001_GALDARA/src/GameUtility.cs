using UnityEngine;

/// <summary>
/// Helpers shared by the game's screens.
/// </summary>
public static class GameUtility
{
    /// <summary>
    /// Where an object seen by cameraType appears inside parent, a rect on the canvas seen by
    /// uiCanvasCamera, in parent's local coordinates.
    /// </summary>
    public static Vector3 GetCanvasPos(Transform rectTransform, RectTransform parent, Camera cameraType, Camera uiCanvasCamera)
    {
        var screenPos = RectTransformUtility.WorldToScreenPoint(cameraType, rectTransform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPos, uiCanvasCamera, out var localPos);
        return localPos;
    }
}
