/*
 * Input module built on Unity's PointerInputModule that adds a flag set of blocked input kinds. A
 * subclass supplies Process and calls these helpers. Touch and mouse pointer data are rebuilt on
 * each call. While input is blocked the current raycast is emptied; otherwise the target is the
 * first hit not on a blocked layer. ProcessMove and ProcessDrag then turn that data into
 * enter/exit and drag events. The Drag flag stops drags from starting, and the Pointer flag
 * suppresses the pointer-up sent when a drag takes over a press.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using EfficiencyAttributes;

namespace GALDARA.Jalvirio.Core
{
    public abstract class PointerInputModule : UnityEngine.EventSystems.PointerInputModule
    {
        /// <summary>
        /// Each set bit blocks one input kind. Its starting value comes from serialization, and at
        /// run time it is changed through SetInputEnable.
        /// </summary>
        [EnumFlags] [SerializeField] private InputBlockType currentInputBlocker;

        /// <summary>
        /// Compared with GameObject.layer; in Unity, layer 0 is Default.
        /// </summary>
        private readonly int DefaultLayer = 0;

        /// <summary>
        /// In Unity, layer 5 is UI.
        /// </summary>
        private readonly int UiLayer = 5;

        /// <summary>
        /// One MouseState is reused and returned on every GetMousePointerEventData call, so its
        /// contents are overwritten each time.
        /// </summary>
        private readonly MouseState m_MouseState = new MouseState();

        /// <summary>
        /// enable true clears the given bits and false sets them, and other bits are kept. For
        /// example, Ui|Drag with SetInputEnable(Drag, true) leaves Ui.
        /// </summary>
        public void SetInputEnable(InputBlockType inputBlockType, bool enable)
        {
            if (enable)
            {
                currentInputBlocker &= ~inputBlockType;
            }
            else
            {
                currentInputBlocker |= inputBlockType;
            }
        }

        public bool IsBlocking(InputBlockType target)
        {
            // True only when every bit of target is set. For example, with only Pointer set,
            // IsBlocking(Pointer|Drag) is false. A target with no bits always gives true.
            return (currentInputBlocker & target) == target;
        }

        public bool IsInputBlocking()
        {
            // Each pair needs both of its flags: Pointer with Drag, or Ui with Model. Blocking one
            // flag of a pair does not empty raycasts here.
            return IsBlocking(InputBlockType.Pointer | InputBlockType.Drag) ||
                   IsBlocking(InputBlockType.Ui | InputBlockType.Model);
        }

        /// <summary>
        /// Model blocking skips objects on the Default layer and Ui blocking skips those on the UI
        /// layer; other layers are never skipped.
        /// </summary>
        private bool IsObjectLayerBlocked(GameObject targetGo)
        {
            if (IsBlocking(InputBlockType.Model) && targetGo.layer == DefaultLayer)
            {
                return true;
            }

            if (IsBlocking(InputBlockType.Ui) && targetGo.layer == UiLayer)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drag blocking wins even when useDragThreshold is false. Squared lengths avoid a square
        /// root; for example, threshold 10 and a move of (6,8) give 100 &gt;= 100, so the drag
        /// starts.
        /// </summary>
        private bool ShouldStartDrag(Vector2 pressPos, Vector2 currentPos, float threshold, bool useDragThreshold)
        {
            if (IsBlocking(InputBlockType.Drag))
            {
                return false;
            }

            if (!useDragThreshold)
            {
                return true;
            }

            return (pressPos - currentPos).sqrMagnitude >= threshold * threshold;
        }

        /// <summary>
        /// RaycastAll sorts hits nearest first, so skipping a blocked layer lets the next hit
        /// behind it become the target. When no hit qualifies, the result is an empty RaycastResult
        /// with a null gameObject.
        /// </summary>
        protected RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            for (var i = 0; i < candidates.Count; i++)
            {
                if (candidates[i].gameObject == null)
                {
                    continue;
                }

                if (IsObjectLayerBlocked(candidates[i].gameObject))
                {
                    continue;
                }

                return candidates[i];
            }

            return new RaycastResult();
        }

        protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
        {
            PointerEventData pointerData;
            // A fingerId seen for the first time creates new data, and that counts as a press
            // below even if the phase is not Began.
            var created = GetPointerData(input.fingerId, out pointerData, true);

            pointerData.Reset();

            pressed = created || (input.phase == TouchPhase.Began);
            released = (input.phase == TouchPhase.Canceled) || (input.phase == TouchPhase.Ended);

            if (created)
            {
                pointerData.position = input.position;
            }

            // A press zeroes delta so the first frame doesn't jump from a stale position.
            // Otherwise delta is the new position minus the stored one; for example, (100,50) to
            // (110,50) gives (10,0).
            if (pressed)
            {
                pointerData.delta = Vector2.zero;
            }
            else
            {
                pointerData.delta = input.position - pointerData.position;
            }

            pointerData.position = input.position;

            pointerData.button = PointerEventData.InputButton.Left;

            // Canceled touches and blocked input get an empty raycast, so no object is targeted.
            if (input.phase == TouchPhase.Canceled || IsInputBlocking())
            {
                pointerData.pointerCurrentRaycast = new RaycastResult();
            }
            else
            {
                eventSystem.RaycastAll(pointerData, m_RaycastResultCache);
                var raycastResult = FindFirstRaycast(m_RaycastResultCache);
                pointerData.pointerCurrentRaycast = raycastResult;
                // The raycast cache is shared between calls, so it is cleared after use.
                m_RaycastResultCache.Clear();
            }

            return pointerData;
        }

        protected virtual MouseState GetMousePointerEventData(int id)
        {
            PointerEventData leftData;
            // Only the left-button data gets raycast; the right and middle data copy it below.
            var created = GetPointerData(kMouseLeftId, out leftData, true);

            leftData.Reset();

            if (created)
                leftData.position = input.mousePosition;

            var pos = input.mousePosition;
            // A locked cursor is placed at (-1,-1) with zero delta, so it neither moves the
            // pointer nor hovers anything.
            if (Cursor.lockState == CursorLockMode.Locked)
            {
                leftData.position = new Vector2(-1f, -1f);
                leftData.delta = Vector2.zero;
            }
            else
            {
                leftData.delta = pos - leftData.position;
                leftData.position = pos;
            }

            leftData.scrollDelta = input.mouseScrollDelta;
            leftData.button = PointerEventData.InputButton.Left;
            if (IsInputBlocking())
            {
                leftData.pointerCurrentRaycast = new RaycastResult();
            }
            else
            {
                eventSystem.RaycastAll(leftData, m_RaycastResultCache);
                var raycastResult = FindFirstRaycast(m_RaycastResultCache);
                leftData.pointerCurrentRaycast = raycastResult;
                m_RaycastResultCache.Clear();
            }

            PointerEventData rightData;
            GetPointerData(kMouseRightId, out rightData, true);
            // CopyFromTo copies position, delta, scroll and the raycast, so all three buttons
            // share one hit target.
            CopyFromTo(leftData, rightData);
            rightData.button = PointerEventData.InputButton.Right;

            PointerEventData middleData;
            GetPointerData(kMouseMiddleId, out middleData, true);
            CopyFromTo(leftData, middleData);
            middleData.button = PointerEventData.InputButton.Middle;

            // StateForMouseButton takes 0 for left, 1 for right and 2 for middle, and reports
            // whether each was pressed or released this frame.
            m_MouseState.SetButtonState(PointerEventData.InputButton.Left, StateForMouseButton(0), leftData);
            m_MouseState.SetButtonState(PointerEventData.InputButton.Right, StateForMouseButton(1), rightData);
            m_MouseState.SetButtonState(PointerEventData.InputButton.Middle, StateForMouseButton(2), middleData);

            return m_MouseState;
        }

        protected virtual void ProcessMove(PointerEventData pointerEvent)
        {
            // A null target with a locked cursor makes HandlePointerExitAndEnter send exit to
            // whatever was hovered.
            var targetGo = (Cursor.lockState == CursorLockMode.Locked
                ? null
                : pointerEvent.pointerCurrentRaycast.gameObject);
            HandlePointerExitAndEnter(pointerEvent, targetGo);
        }

        protected virtual void ProcessDrag(PointerEventData pointerEvent)
        {
            // Drag work needs the pointer to have moved this frame, a free cursor and an object
            // that accepts drag.
            if (!pointerEvent.IsPointerMoving() || Cursor.lockState == CursorLockMode.Locked ||
                pointerEvent.pointerDrag == null)
            {
                return;
            }

            // Begin-drag is sent once. Setting dragging to true skips this test on later frames.
            if (!pointerEvent.dragging
                && ShouldStartDrag(pointerEvent.pressPosition, pointerEvent.position,
                    eventSystem.pixelDragThreshold, pointerEvent.useDragThreshold))
            {
                ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.beginDragHandler);
                pointerEvent.dragging = true;
            }

            if (pointerEvent.dragging)
            {
                // When the dragged object differs from the pressed one, the press is cancelled.
                // Pointer-up is sent unless Pointer is blocked, and click eligibility is removed
                // either way, so release won't click.
                if (pointerEvent.pointerPress != pointerEvent.pointerDrag)
                {
                    if (!IsBlocking(InputBlockType.Pointer))
                    {
                        ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerUpHandler);
                    }

                    pointerEvent.eligibleForClick = false;
                    pointerEvent.pointerPress = null;
                    pointerEvent.rawPointerPress = null;
                }

                ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.dragHandler);
            }
        }
    }
}
