/*
 * Base for integer pickers stepped by held left and right buttons, or by the controller's
 * horizontal axis while selected. Each held frame multiplies a step scale so longer holds move
 * faster, and release resets it. Every accepted change reaches the subclass's ValueChanged and
 * plain listeners at once. It then restarts a timer that fires throttled listeners once each, in
 * ascending delay order, as unscaled time passes. Subclasses call Initialize to set bounds before
 * use.
 */
using System;
using System.Collections.Generic;
using Rewired;
using FENRIREX;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class ValuePicker : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    #region PROTECTED - HARDCODED COMPONENTS

    [SerializeField]
    private HoldableButton leftButton;
    [SerializeField]
    private HoldableButton rightButton;
    [SerializeField]
    private TSEffectGroupsTrigger effectGroupsTrigger;

    // The scaling factor when adding/reducing a value.
    [SerializeField]
    private float scalingFactor = 1.01f;

    /// <summary>
    /// Step scale a hold starts from and returns to on release; with the default 1 and factor 1.01,
    /// each held frame steps by 1 for the first 40 frames and then by 2.
    /// </summary>
    [SerializeField]
    private float startingScaleValue = 1f;
    #endregion
    #region PRIVATE
    /// <summary>
    /// Listener with a delay; sorting by throttleSeconds keeps the list in ascending delay order
    /// for Update's single pass.
    /// </summary>
    private class ThrottledAction : IComparable
    {
        public readonly ValueChangedEvent action;
        public readonly float throttleSeconds;

        public ThrottledAction(ValueChangedEvent action, float throttleSeconds)
        {
            this.action = action;
            this.throttleSeconds = throttleSeconds;
        }

        public int CompareTo(object obj)
        {
            ThrottledAction otherAction = obj as ThrottledAction;
            if (this.throttleSeconds > otherAction.throttleSeconds)
            {
                return 1;
            }
            else if (this.throttleSeconds < otherAction.throttleSeconds)
            {
                return -1;
            }
            return 0;
        }
    }

    public delegate void ValueChangedEvent(int value);
    private event ValueChangedEvent onValueChanged;

    /// <summary>
    /// Index of the next throttled listener not yet fired for the current change; entries before it
    /// have fired.
    /// </summary>
    private int indexActions = 0;

    private Player primaryPlayer
    {
        get { return SingleSceneSingleton<TSInput.TSInputManager>.Instance.GetPrimaryPlayer(); }
    }

    private List<ThrottledAction> throttledActions = new List<ThrottledAction>();

    private int currentValue;
    /// <summary>
    /// Seconds accumulated since the last reset, compared against the throttle values.
    /// </summary>
    private float secondsSinceChange = float.MinValue;

    private float currentScaleValue;
    private bool selected = false;
    #endregion

    #region PUBLIC

    public int minValue { get; private set; }
    public int maxValue { get; private set; }
    public int CurrentValue
    {
        get
        {
            return currentValue;
        }
        // Clamps to the bounds and notifies only on a real change, so pushing past a limit or
        // setting the same value again fires nothing.
        set
        {
            if (value > maxValue)
            {
                value = maxValue;
            }
            else if (value < minValue)
            {
                value = minValue;
            }

            if (value != currentValue)
            {
                currentValue = value;
                OnValueChanged();
            }
        }
    }
    #endregion

    #region PROTECTED

    /// <summary>
    /// Bounds are set before the value so the setter clamps against the new range; if the value is
    /// unchanged no change is raised.
    /// </summary>
    protected void Initialize(int minValue, int maxValue, int currentValue)
    {
        currentScaleValue = startingScaleValue;
        this.minValue = minValue;
        this.maxValue = maxValue;
        CurrentValue = currentValue;
    }
    #endregion

    #region UNITY
    protected virtual void Awake()
    {
        if (leftButton != null)
        {
            leftButton.onMouseHeld += OnReduceHeld;
            leftButton.onMouseUp += OnReduceReleased;
        }
        else
        {
            Debug.LogWarning("There is no click navigation to select the previous option.");
        }

        if (rightButton != null)
        {
            rightButton.onMouseHeld += OnAddHeld;
            rightButton.onMouseUp += OnAddReleased;
        }
        else
        {
            Debug.LogWarning("There is no click navigation to select the next option.");
        }
    }

    protected virtual void Update()
    {
        // secondsSinceChange starts at float.MinValue, so no throttled listener fires until the
        // first change resets it to zero; unscaled time keeps delays running while the time scale
        // is zero.
        float thisFrameThrottle = Time.unscaledDeltaTime + secondsSinceChange;
        while (throttledActions.Count > indexActions)
        {
            ThrottledAction throttledAction = throttledActions[indexActions];
            // Example: delays 0.2 and 0.5 after a change fire on the first frames whose running
            // total exceeds each, each receiving the value current at that moment.
            if (throttledAction.throttleSeconds < thisFrameThrottle)
            {
                throttledAction.action(currentValue);

                indexActions++;
            }
            else
            {
                break;
            }
        }

        secondsSinceChange = thisFrameThrottle;

        // Rewired input.
        if (primaryPlayer == null)
        {
            return;
        }

        if (SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController() && selected)
        {
            float value = primaryPlayer.GetAxisRaw("UIHorizontal");

            // Input inside the 0.2 dead zone resets both step scales; exactly 0.2 or -0.2 matches
            // no branch and leaves the scale as it is.
            if (value > 0.2f)
            {
                OnAddHeld(null);
            }
            else if (value < -0.2f)
            {
                OnReduceHeld(null);
            }
            else if (value < 0.2f && value > -0.2f)
            {
                OnReduceReleased(null);
                OnAddReleased(null);
            }
        }
    }

    protected virtual void OnDestroy()
    {
        if (leftButton != null)
        {
            leftButton.onMouseHeld -= OnReduceHeld;
            leftButton.onMouseUp -= OnReduceReleased;
        }
        if (rightButton != null)
        {
            rightButton.onMouseHeld -= OnAddHeld;
            rightButton.onMouseUp -= OnAddReleased;
        }
    }
    #endregion

    #region PROTECTED
    protected abstract void ValueChanged(int value);
    #endregion

    #region PUBLIC
    public void AddListener_OnValueChanged(ValueChangedEvent action, float throttleSeconds = 0f)
    {
        // A zero delay makes the listener a plain event handler called immediately on each change.
        if (throttleSeconds != 0f)
        {
            ThrottledAction throttledAction = new ThrottledAction(action, throttleSeconds);
            throttledActions.Add(throttledAction);
            throttledActions.Sort();

            // If this delay has already elapsed since the last change, the index moves on so the
            // new listener is not fired for that change.
            if (throttledAction.throttleSeconds < secondsSinceChange)
            {
                indexActions++;
            }
        }
        else
        {
            onValueChanged += action;
        }
    }

    public void RemoveListeners_OnValueChanged(ValueChangedEvent action)
    {
        List<ThrottledAction> listenersToRemove = throttledActions.FindAll((i) => i.action == action);
        foreach (var listenerToRemove in listenersToRemove)
        {
            throttledActions.Remove(listenerToRemove);
            // Removing an already fired entry shifts the next one down, so the index steps back to
            // keep pointing at it.
            if (listenerToRemove.throttleSeconds < secondsSinceChange)
            {
                indexActions--;
            }
        }
        // Drops the delegate from the immediate listeners as well as the throttled ones.
        onValueChanged -= action;
    }
    #endregion

    #region PRIVATE

    #region BUTTON LISTENERS
    private void OnReduceHeld(HoldableButton button)
    {
        currentScaleValue *= scalingFactor;
        int change = Mathf.RoundToInt(currentScaleValue);
        CurrentValue -= change;
    }

    private void OnReduceReleased(HoldableButton button)
    {
        currentScaleValue = startingScaleValue;
    }

    private void OnAddHeld(HoldableButton button)
    {
        currentScaleValue *= scalingFactor;
        int change = Mathf.RoundToInt(currentScaleValue);
        CurrentValue += change;
    }

    private void OnAddReleased(HoldableButton button)
    {
        currentScaleValue = startingScaleValue;
    }
    #endregion

    #region INTERFACE IMPLEMENTATIONS
    public virtual void OnSelect(BaseEventData eventData)
    {
        // Selection gates the controller axis in Update, so only the focused picker reacts to it.
        selected = true;
    }

    public virtual void OnDeselect(BaseEventData eventData)
    {
        selected = false;
    }
    #endregion

    #region VALUE CHANGE
    // refreshes actions
    private void OnValueChanged()
    {
        // Resetting the timer and index restarts the whole throttled sequence for the new value.
        secondsSinceChange = 0;
        indexActions = 0;
        TriggerOnValueChanged(currentValue);
    }

    private void TriggerOnValueChanged(int value)
    {
        ValueChanged(value);
        if (onValueChanged != null)
        {
            onValueChanged(value);
        }
    }
    #endregion
    #endregion
}
