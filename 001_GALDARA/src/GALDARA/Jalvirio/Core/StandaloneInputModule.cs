using UnityEngine.EventSystems;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// The input module that GameInputManager sits beside: each frame it reads the mouse through
    /// the blocking-aware PointerInputModule and moves or drags the left pointer.
    /// </summary>
    public class StandaloneInputModule : PointerInputModule
    {
        public override void Process()
        {
            var leftButtonData = GetMousePointerEventData(0).GetButtonState(PointerEventData.InputButton.Left).eventData.buttonData;
            ProcessMove(leftButtonData);
            ProcessDrag(leftButtonData);
        }
    }
}
