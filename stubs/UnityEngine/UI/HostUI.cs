// Stand-in for the Unity engine (UnityEngine.UI, host side of EventSystems): plays the touch input
// module for one pointer. The events go to the given object (the one the finger is over) and its
// parents as the event system routes them. For stubs/Player and tests only; no raycasting, no
// frames are stepped, and a drag starts on the first move (no drag threshold).
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        static PointerEventData uiPointer;
        static bool uiResetHooked;

        // The one pointer's data, kept from press to release as the input module keeps it.
        static PointerEventData UIPointer
        {
            get
            {
                if (!uiResetHooked)
                {
                    uiResetHooked = true;
                    Resetting += () => uiPointer = null;
                }
                return uiPointer ?? (uiPointer = new PointerEventData());
            }
        }

        // Finger down on go: enter, pointer down (to go or the first parent handling it), potential drag.
        public static void PointerDown(GameObject go, Vector2 position)
        {
            PointerEventData d = UIPointer;
            d.position = position;
            d.delta = Vector2.zero;
            d.eligibleForClick = true;
            d.dragging = false;
            d.button = PointerEventData.InputButton.Left;
            MoveOver(d, go);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, d, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            d.pointerPress = pressed;
            d.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (d.pointerDrag != null) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.initializePotentialDrag);
        }

        // Finger moves to position over go (null: over nothing): exit/enter, then begin drag and drag.
        public static void PointerMove(GameObject go, Vector2 position)
        {
            PointerEventData d = UIPointer;
            d.delta = position - d.position;
            d.position = position;
            MoveOver(d, go);
            if (!d.IsPointerMoving() || d.pointerDrag == null) return;
            if (!d.dragging)
            {
                ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.beginDragHandler);
                d.dragging = true;
            }
            if (d.pointerPress != d.pointerDrag)
            {
                ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
                d.eligibleForClick = false;
                d.pointerPress = null;
            }
            ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
        }

        // Finger up over go (null: over nothing): pointer up, then click if go leads to the pressed
        // object, or drop on go's hierarchy after a drag; end drag; exit.
        public static void PointerUp(GameObject go, Vector2 position)
        {
            PointerEventData d = UIPointer;
            d.delta = position - d.position;
            d.position = position;
            ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (d.pointerPress != null && d.pointerPress == clickHandler && d.eligibleForClick)
                ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerClickHandler);
            else if (d.pointerDrag != null && d.dragging)
                ExecuteEvents.ExecuteHierarchy(go, d, ExecuteEvents.dropHandler);
            d.eligibleForClick = false;
            d.pointerPress = null;
            if (d.pointerDrag != null && d.dragging) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.endDragHandler);
            d.dragging = false;
            d.pointerDrag = null;
            MoveOver(d, null);
        }

        // A tap: PointerDown then PointerUp on go.
        public static void Click(GameObject go, Vector2 position = default(Vector2))
        {
            PointerDown(go, position);
            PointerUp(go, position);
        }

        // Press on go at from, move in equal steps to to (over dropTarget on the last step), release
        // over dropTarget.
        public static void Drag(GameObject go, Vector2 from, Vector2 to, GameObject dropTarget = null, int steps = 4)
        {
            PointerDown(go, from);
            for (int i = 1; i <= steps; i++)
                PointerMove(i == steps ? dropTarget : go, Vector2.Lerp(from, to, i / (float)steps));
            PointerUp(dropTarget, to);
        }

        // Hovering: the pointer moves over go (its hierarchy gets enter) or off it (exit).
        public static void PointerEnter(GameObject go) { MoveOver(UIPointer, go); }

        public static void PointerExit(GameObject go)
        {
            PointerEventData d = UIPointer;
            if (d.pointerEnter != null && go != null && d.pointerEnter.transform.IsChildOf(go.transform)) MoveOver(d, null);
            else MoveOver(new PointerEventData { pointerEnter = go, position = d.position }, null);
        }

        // Exit for the old hovered chain and enter for the new one, below their common parent.
        static void MoveOver(PointerEventData d, GameObject target)
        {
            if (d.pointerEnter == target && target != null) return;
            GameObject common = null;
            foreach (Transform t in ExecuteEvents.Chain(d.pointerEnter))
                if (target != null && target.transform.IsChildOf(t)) { common = t.gameObject; break; }
            foreach (Transform t in ExecuteEvents.Chain(d.pointerEnter))
            {
                if (t.gameObject == common) break;
                ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerExitHandler);
            }
            d.pointerEnter = target;
            foreach (Transform t in ExecuteEvents.Chain(target))
            {
                if (t.gameObject == common) break;
                ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerEnterHandler);
            }
        }

        // Typing on the keyboard into field: each character goes through onValidateInput.
        public static void TypeText(InputField field, string text)
        {
            foreach (char c in text) field.Append(c);
        }
    }
}
