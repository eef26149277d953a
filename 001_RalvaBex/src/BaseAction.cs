/*
 * Provides the shared Idle/Active state handling for an action on a component, where the
 * CurrentState setter is the one place that shows or hides the extra objects, plays or stops the
 * particle emitters, and raises OnCurrentStateChanged. Subclasses fill availableActions and
 * implement SetActionState and TriggerStateChange, and Initialize calls SetActionState once.
 * UpdateAvailableActions first checks the states of the required actions. If they are not met, it
 * resets to PreferredLinkingState and returns placeholders or null; otherwise it numbers the input
 * keys of availableActions from a base key and an offset.
 */
using UnityEngine;
using UnityEngine.Serialization;

public abstract class BaseAction : MonoBehaviour
{
    /// <summary>
    /// Raised with the new state after the field has changed; it is not raised when the same value
    /// is assigned again.
    /// </summary>
    public System.Action<State> OnCurrentStateChanged;

    public enum State
    {
        /// <summary>
        /// With None at -1, Idle is 0 and Active is 1.
        /// </summary>
        None = -1,
        Idle,
        Active
    }

    public virtual State CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            // This early return stops a repeated assignment from re-toggling the extra objects and
            // re-raising the event.
            if (currentState == value)
            {
                return;
            }
            currentState = value;
            // Extra objects and emitters are on only while Active; Idle and None both turn them
            // off.
            SetExtraObjects(currentState == State.Active);
            if (OnCurrentStateChanged != null)
                OnCurrentStateChanged(currentState);
        }
    }
    public bool IsWorkModeAction { get; protected set; }
    protected State currentState;

    [SerializeField]
    [Tooltip("Identifier of action, used to retrieve description / icon keys for user.")]
    [FormerlySerializedAs("toggleActionIdentifier")]
    protected string actionIdentifier = "ToggleAction";
    /// <summary>
    /// When false, AreRequiredActionsInDesiredState returns true at once, so
    /// requiredAttachmentActionStates is ignored.
    /// </summary>
    public bool ResetStateIfNotDesired = true;
    [SerializeField]
    [Tooltip("Used as animation layer name and parameter name")]
    protected string Name;
    [SerializeField]
    [Tooltip("The state the attachment will return to if unlinked (ie. detached)")]
    protected State PreferredLinkingState;

    [SerializeField]
    [Tooltip("Collection of actions to be in specific state for this action to be available")]
    protected RequiredAttachmentAction[] requiredAttachmentActionStates = new RequiredAttachmentAction[0];
    /// <summary>
    /// When the requirements fail, UpdateAvailableActions returns blank placeholders instead of
    /// null, as many as availableActions holds.
    /// </summary>
    public bool ReserveActionSlot;
    public bool requiresFullAnimationFinish;
    [SerializeField]
    [Tooltip("GameObjects that are SetActive(true/false) based on state.")]
    public GameObject[] extraObjects;
    [SerializeField]
    [Tooltip("GameObjects that are SetActive(true/false) based on state.")]
    protected ParticleSystem[] extraParticleEmitters;

    /// <summary>
    /// Filled by subclasses and returned by reference from UpdateAvailableActions, so callers
    /// receive these same instances.
    /// </summary>
    protected System.Collections.Generic.List<AttachmentAction> availableActions = new System.Collections.Generic.List<AttachmentAction>();

    private InGameGUIManager InGameGUIManager
    {
        get
        {
            return SingleSceneSingleton<InGameGUIManager>.Instance;
        }
    }
    private PlayerGroupManager PlayerGroupManager
    {
        get
        {
            return SingleSceneSingleton<PlayerGroupManager>.Instance;
        }
    }
    private PlayerGroup PlayerGroup
    {
        get
        {
            return global::PlayerGroupManager.PlayerGroup;
        }
    }

    protected virtual void Start()
    {
        // The setter only acts on a change, so Start applies the visuals for the initial state
        // once.
        SetExtraObjects(CurrentState == State.Active);
    }
    public virtual void Initialize()
    {
        SetActionState();
    }
    
    public abstract void SetActionState();
    public abstract void TriggerStateChange();

    public bool AreExtraObjectsActive()
    {
        // An empty array reports false, and otherwise only the first object's activeSelf is
        // consulted.
        if(extraObjects.Length == 0)
        {
            return false;
        }
        return extraObjects[0].activeSelf;
    }
    /// <summary>
    /// No null checks are made here, so every entry in both arrays must be assigned.
    /// </summary>
    protected void SetExtraObjects(bool active)
    {
        for (int i = 0; i < extraObjects.Length; i++)
        {
            extraObjects[i].SetActive(active);
        }
        for (int i = 0; i < extraParticleEmitters.Length; i++)
        {
            if (active)
            {
                extraParticleEmitters[i].Play();
            }
            else
            {
                extraParticleEmitters[i].Stop();
            }
        }
    }
    protected bool AreRequiredActionsInDesiredState()
    {
        if (!ResetStateIfNotDesired)
        {
            return true;
        }
        // Null entries and entries without an action are skipped, and any checked action in the
        // wrong state fails the whole check; for example, one entry requiring Active whose action
        // is Idle returns false.
        for (int i = 0; i < requiredAttachmentActionStates.Length; i++)
        {
            RequiredAttachmentAction reqAction = requiredAttachmentActionStates[i];
            if (reqAction == null)
            {
                continue;
            }
            if (reqAction.action == null)
            {
                continue;
            }
            if (reqAction.action.CurrentState != reqAction.requiredState)
            {
                return false;
            }
            if (requiresFullAnimationFinish)
            {
                // Active maps to a normalized animation time of 1.0, and any other required state
                // maps to 0.0.
                float state = reqAction.requiredState == State.Active ? 1.0f : 0.0f;
                if (!reqAction.action.IsAnimationAtState(state))
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// The default reports true, so on a subclass that does not override this, only the state
    /// comparison matters.
    /// </summary>
    public virtual bool IsAnimationAtState(float state)
    {
        return true;
    }
    public virtual void UpdateActionKey(string actionId, string newRewiredKey)
    {
        // Every entry with a matching identifier is updated, not just the first.
        for (int i = 0; i < availableActions.Count; i++)
        {
            if (availableActions[i].actionIdentifier == actionId)
            {
                availableActions[i].inputKey = newRewiredKey;
            }
        }
    }
    public virtual void ResetActionState()
    {
        // The setter raises the event only on a change, but SetActionState always runs afterwards
        // so the subclass reapplies its animator and audio.
        CurrentState = PreferredLinkingState;
        SetActionState();
    }
    /// <summary>
    /// For example, baseInputKey "K", existingActionCount 2 and two actions give the keys "K_A2"
    /// and "K_A3".
    /// </summary>
    public virtual System.Collections.Generic.List<AttachmentAction> UpdateAvailableActions(string baseInputKey, int existingActionCount)
    {
        if (AreRequiredActionsInDesiredState() == false)
        {
            // The reset happens only when the state differs from the preferred one, so an action
            // already there is left alone.
            if (CurrentState != PreferredLinkingState)
            {
                ResetActionState();
            }
            if (ReserveActionSlot)
            {
                System.Collections.Generic.List<AttachmentAction> dummyActions = new System.Collections.Generic.List<AttachmentAction>(availableActions.Count);
                for (int i = 0; i < availableActions.Count; i++)
                {
                    // Each placeholder has an empty identifier and no callbacks, so it keeps the
                    // slot count without offering anything.
                    dummyActions.Add(new AttachmentAction(string.Empty, null, null, false));
                }
                return dummyActions;
            }
            // Callers must handle null here, which means the action offers nothing and reserves no
            // slots.
            return null;
        }
        for (int i = 0; i < availableActions.Count; i++)
        {
            availableActions[i].inputKey = string.Format("{0}_A{1}", baseInputKey, (existingActionCount + i).ToString());
        }
        return availableActions;
    }

    public virtual bool IsActionAvailable()
    {
        return true;
    }

    /// <summary>
    /// Serializable so the Inspector can fill in pairs of action and required state.
    /// </summary>
    [System.Serializable]
    protected class RequiredAttachmentAction
    {
        public BaseAction action;
        public BaseAction.State requiredState;
    }
}
