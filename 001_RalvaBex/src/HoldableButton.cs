/*
 * Tracks whether a pointer is holding this UI object. Pointer down sets Pressed, and pointer up or
 * leaving the object clears it. onMouseHeld fires every frame while Pressed stays set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoldableButton : MonoBehaviour, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
    public delegate void HoldableButtonEvent(HoldableButton holdableButton);
    public event HoldableButtonEvent onMouseDown;
    public event HoldableButtonEvent onMouseUp;
    public event HoldableButtonEvent onMouseHeld;

    private bool pressed;
    public bool Pressed {
        get { return pressed; }
        // Down and up events fire only on a real change, so setting the same value twice fires
        // nothing. The event runs before pressed is updated, so handlers still see the old state.
        set {
            if (!pressed && value) {
                TriggerOnMouseDown();
            } else if (pressed && !value) {
                TriggerOnMouseUp();
            }

            pressed = value;
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        Pressed = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
        Pressed = false;
    }

    public void OnPointerUp(PointerEventData eventData) {
        Pressed = false;
    }

    public void Update() {
        if (pressed) {
            TriggerOnMouseHeld();
        }
    }

    private void TriggerOnMouseDown() {
        if (onMouseDown != null) {
            onMouseDown(this);
        }
    }

    private void TriggerOnMouseUp() {
        if (onMouseUp != null) {
            onMouseUp(this);
        }
    }

    private void TriggerOnMouseHeld() {
        if (onMouseHeld != null) {
            onMouseHeld(this);
        }
    }
}
