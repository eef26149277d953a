/*
 * Provides a base component for a left/right option picker over a list of T, driven by two
 * optional buttons or the primary player's horizontal axis while the picker is selected. Each
 * change wraps the index into range, calls the subclass's OptionChanged, then immediate listeners.
 * Throttled listeners fire later from Update, once per change, after their delay in unscaled
 * seconds has passed, in ascending delay order. Initialize must supply the options before any
 * change happens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Abstract class to easily add a new left-right selectable list of options.
/// You should call Initialize on Awake with your array of options and first selected option's index.
/// </summary>
public abstract class OptionsPicker<T> : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    #region Additional Inner Types
    /// <summary>
    /// Pairs a listener with its delay. CompareTo orders by delay so Sort puts the shortest first,
    /// which Update relies on to stop at the first action not yet due.
    /// </summary>
    private class ThrottledAction : System.IComparable
    {
        public readonly ShownOptionChanged action;
        public readonly float throttleSeconds;

        public ThrottledAction(ShownOptionChanged action, float throttleSeconds)
        {
            this.action = action;
            this.throttleSeconds = throttleSeconds;
        }

        public int CompareTo(object obj)
        {
            ThrottledAction other = obj as ThrottledAction;
            if (throttleSeconds > other.throttleSeconds)
            {
                return +1;
            }
            else if (throttleSeconds < other.throttleSeconds)
            {
                return -1;
            }
            return 0;
        }
    }

    public delegate void ShownOptionChanged(T option, int index);
    #endregion

    private Rewired.Player primaryPlayer
    {
        get { return TSInput.TSInputManager.Instance.GetPrimaryPlayer(); }
    }

    /// <summary>
    /// Kept sorted by delay. indexActions counts how many of these have already fired since the
    /// last change.
    /// </summary>
    private List<ThrottledAction> throttledActions = new List<ThrottledAction>();

    [SerializeField]
    private Button leftButton;
    [SerializeField]
    private Button rightButton;
    [SerializeField]
    public float inputDelaySeconds;
    [SerializeField]
    FENRIREX.TSEffectGroupsTrigger effectGroupsTrigger;

    /// <summary>
    /// Seconds since the last option change, built up from unscaledDeltaTime.
    /// </summary>
    private float secondsSinceChange = float.MinValue;
    /// <summary>
    /// Time left before held stick input may move the selection again.
    /// </summary>
    private float inputDelayRemaining;
    private int indexActions;
    private List<T> options = new List<T>();
    protected bool selected;
    private int shownIndex;
    private event ShownOptionChanged onShownOptionChanged;

    /// <summary>
    /// This will fire regardless of throttling.
    /// </summary>
    public T ShownOption
    {
        get
        {
            if (shownIndex >= options.Count)
            {
                return default(T);
            }
            return options[shownIndex];
        }
        set
        {
            // Picks the first option equal to the value. An unknown value or the current option
            // leaves the selection unchanged and fires nothing.
            int newIndex = options.FindIndex(i => i.Equals(value));
            if (newIndex >= 0 && shownIndex != newIndex)
            {
                shownIndex = newIndex;
                OnOptionChanged();
            }
        }
    }

    /// <summary>
    /// This will fire regardless of throttling.
    /// </summary>
    public int ShownIndex
    {
        get
        {
            return shownIndex;
        }
        set
        {
            if (shownIndex != value)
            {
                // Out-of-range values are wrapped into range by OnOptionChanged.
                shownIndex = value;
                OnOptionChanged();
            }
        }
    }

    /// <summary>
    /// Called from your child class, passing in a list of options.
    /// <para><paramref name="options"/>List of selectable options.</para>
    /// <para><paramref name="shownIndex"/>Shown index</para>
    /// </summary>
    protected void Initialize(List<T> options, int shownIndex = 0)
    {
        // Stores the list and index as given, without wrapping and without firing OptionChanged.
        this.options = options;
        this.shownIndex = shownIndex;
    }

    protected virtual void Awake()
    {
        if (leftButton != null)
        {
            leftButton.onClick.AddListener(() => { OnPreviousOption(); });
        }
        if (rightButton != null)
        {
            rightButton.onClick.AddListener(() => { OnNextOption(); });
        }
    }

    protected virtual void Update()
    {
        inputDelayRemaining -= Time.unscaledDeltaTime;
        // Elapsed time since the last change. Each throttled listener whose delay is now exceeded
        // fires once, in order. Example: delays 0.5 and 1.0 fire about 0.5 s and 1.0 s after a
        // change.
        float currentSeconds = Time.unscaledDeltaTime + secondsSinceChange;
        while (throttledActions.Count > indexActions)
        {
            var timedAction = throttledActions[indexActions];
            if (timedAction.throttleSeconds < currentSeconds)
            {
                timedAction.action(GetShownOption(), ShownIndex);
                indexActions++;
            }
            else
            {
                break;
            }
        }
        secondsSinceChange = currentSeconds;
        if (primaryPlayer == null)
        {
            return;
        }
        float axisRaw = primaryPlayer.GetAxisRaw(InputAction.UIHorizontal);
        // While selected and the delay has run out, tilting past ±0.2 moves one step and restarts
        // the delay. Holding the stick therefore repeats every inputDelaySeconds.
        if (inputDelayRemaining <= 0f && selected)
        {
            if (axisRaw > 0.2f)
            {
                inputDelayRemaining = inputDelaySeconds;
                OnNextOption();
            }
            else if (axisRaw < -0.2f)
            {
                inputDelayRemaining = inputDelaySeconds;
                OnPreviousOption();
            }
        }
        else if (axisRaw < 0.2f && axisRaw > -0.2f)
        {
            inputDelayRemaining = 0f;
        }
    }

    protected virtual void OnDisable()
    {
        // Clears selection so axis input is ignored until the picker is selected again.
        selected = false;
    }

    protected virtual void OnDestroy()
    {
        if (leftButton != null)
        {
            leftButton.onClick.RemoveListener(() => { OnPreviousOption(); });
        }
        if (rightButton != null)
        {
            rightButton.onClick.RemoveListener(() => { OnNextOption(); });
        }
    }

    public void AddListener_OnShownOptionChanged(ShownOptionChanged action, float throttleSeconds = 0)
    {
        if (throttleSeconds != 0f)
        {
            ThrottledAction timedAction = new ThrottledAction(action, throttleSeconds);
            throttledActions.Add(timedAction);
            throttledActions.Sort();
            // If the new delay has already passed for the current change, it was sorted into the
            // fired part of the list. The counter moves past it so it waits for the next change.
            if (timedAction.throttleSeconds < secondsSinceChange)
            {
                indexActions++;
            }
            return;
        }
        this.onShownOptionChanged += action;
    }

    public void RemoveListeners_OnShownOptionChanged(ShownOptionChanged action)
    {
        List<ThrottledAction> toRemove = throttledActions.FindAll(i => i.action == action);
        foreach (ThrottledAction listenerToRemove in toRemove)
        {
            throttledActions.Remove(listenerToRemove);
            // Keeps indexActions pointing at the same next listener when an already-fired entry is
            // removed.
            if (listenerToRemove.throttleSeconds < secondsSinceChange)
            {
                indexActions--;
            }
        }
        this.onShownOptionChanged -= action;
    }

    public T GetShownOption()
    {
        return options[shownIndex];
    }

    /// <summary>
    /// Sanitizes the current shownIndex value.
    /// </summary>
    private void FixShownIndex()
    {
        // Wraps the index around the list. Example with 3 options: 3 becomes 0, and -1 becomes -(1
        // % 3) = -1, then +3 = 2. An empty list gives -1.
        if (options.Count == 0)
        {
            shownIndex = -1;
        }
        else if (shownIndex >= options.Count)
        {
            shownIndex = shownIndex % options.Count;
        }
        else if (shownIndex < 0)
        {
            shownIndex = -(-shownIndex % options.Count);
            if (shownIndex < 0)
            {
                shownIndex += options.Count;
            }
        }
    }

    private void OnPreviousOption()
    {
        shownIndex--;
        OnOptionChanged();
    }

    private void OnNextOption()
    {
        shownIndex++;
        OnOptionChanged();
    }

    /// <summary>
    /// Called internally whenever the shown option changes.
    /// <para><paramref name="option"/>The shown option's data.</para>
    /// <para><paramref name="index"/>The shown option's index.</para>
    /// </summary>
    protected abstract void OptionChanged(T option, int index);

    private void OnOptionChanged()
    {
        FixShownIndex();
        // Restarts the throttle clock so every throttled listener fires again for this change.
        secondsSinceChange = 0;
        indexActions = 0;
        // With no options, the index is -1 and no callbacks run.
        if (shownIndex >= 0)
        {
            T option = GetShownOption();
            int index = ShownIndex;
            OptionChanged(option, index);
            TriggerOnShownOptionChanged(option, index);
        }
    }

    private void TriggerOnShownOptionChanged(T option, int index)
    {
        if (onShownOptionChanged != null)
        {
            onShownOptionChanged(option, index);
        }
    }

    public virtual void OnSelect(BaseEventData eventData)
    {
        selected = true;
    }

    public virtual void OnDeselect(BaseEventData eventData)
    {
        selected = false;
    }
}
