/*
 * Skeleton view controller whose only behavior restarts an effects group each time the view is
 * about to appear; the remaining members are empty placeholders.
 */
using UnityEngine;
using FENRIREX;

/// <summary>
/// Template for a view controller.
/// </summary>
public sealed class TemplateViewController: TSViewController
{
    #region HARDCODED COMPONENTS
    [SerializeField]
    private TSEffectsGroup effectsGroup;
    #endregion

    #region PUBLIC
    public string somePublic;
    #endregion

    #region PRIVATE
    private string somePrivate;
    #endregion

    #region UNITY
    private void Awake()
    {
    }

    // Use this for initialization
    private void Start()
    {
    }

    #endregion

    #region VIEW CONTROLLER
    public override void ViewWillAppear(bool animated)
    {
        // Effects are reset and played before the base call, so the tweens start from their
        // initial state on every appearance.
        UpdateValues();
        base.ViewWillAppear(animated);
    }
    #endregion

    #region PRIVATE
    private void UpdateValues()
    {
        effectsGroup.ResetTweensManual();
        effectsGroup.Play(true);
    }
    #endregion

    #region BUTTON LISTENERS
    public void OnPressSomething()
    {
    }
    #endregion
}
