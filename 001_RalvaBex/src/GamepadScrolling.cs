/*
 * Scrolls a ScrollRect vertically each frame from the primary player's UIVertical axis, but only
 * while that player is using a controller.
 */
using UnityEngine;
using UnityEngine.UI;
using TSInput;

public class GamepadScrolling : MonoBehaviour {
    [SerializeField]
    private ScrollRect scrollRect;

    public float speedMultiplier = 0.3f;

    private void Update() {
        if(PlayerInput == null) {
            return;
        }

        if(TSInputManager.Instance.IsPrimaryUsingController()) {
            float inputValue = PlayerInput.GetAxis("UIVertical");
            
            if(inputValue != 0f) {
                // The step is axis times speedMultiplier per frame. For example, a value of 0.8
                // with axis 1 gives 1.1, which is clamped to 1.
                float newValue = scrollRect.verticalScrollbar.value + inputValue * speedMultiplier;
                newValue = Mathf.Clamp01(newValue);

                // Directly update the scrollbar to avoid weird inertia
                scrollRect.verticalScrollbar.value = newValue;
            }
        }
    }

    private Rewired.Player PlayerInput {
        get {
            return TSInputManager.Instance.GetPrimaryPlayer();
        }
    }
}
