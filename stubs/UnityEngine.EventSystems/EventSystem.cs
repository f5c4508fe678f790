// Stand-in for UnityEngine.EventSystems' UIBehaviour, EventSystem, BaseInput and event data: plain state, raycasts find nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void Start() { }
        protected virtual void OnDestroy() { }
    }

    public class EventSystem : UIBehaviour
    {
        [SerializeField] private int m_DragThreshold = 10;
        public int pixelDragThreshold { get => m_DragThreshold; set => m_DragThreshold = value; }

        /// <summary>
        /// Only empties the list here, so nothing is ever hit. Unity's EventSystem fills it with
        /// the sorted hits of every active raycaster.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();

        private void Update()
        {
            var module = GetComponent<BaseInputModule>();
            if (module != null && module.isActiveAndEnabled) module.Process();
        }
    }

    public class BaseInput : UIBehaviour
    {
        public Vector2 mousePosition { get; set; }
        public Vector2 mouseScrollDelta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

        public int pointerId;
        public Vector2 position, delta, pressPosition, scrollDelta;
        public InputButton button;
        public RaycastResult pointerCurrentRaycast;
        public GameObject pointerEnter, pointerDrag, pointerPress, rawPointerPress;
        public bool dragging, eligibleForClick, useDragThreshold = true;

        public void Reset() { }
        public bool IsPointerMoving() => delta.sqrMagnitude > 0f;
    }
}
