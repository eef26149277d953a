using FENRIREX;
using UnityEngine;


/// <summary>
/// This view controller is meant to be the first view in a navigation controller.
/// It pushes the next view controller when it appears, if set to do so.
/// </summary>
public class RootViewController : TSViewController
{
    #region HARDCODED COMPONENTS
    [SerializeField]
    private TSViewController defaultNextViewController;
    #endregion

    #region PUBLIC
    [HideInInspector]
    public bool pushAutomaticallyOnDidAppear = false;

    public TSViewController nextViewController = null;
    #endregion

    #region UNITY
    /// <summary>
    /// The base ViewDidAppear is not called here.
    /// </summary>
    public override void ViewDidAppear(bool animated)
    {
        if (pushAutomaticallyOnDidAppear)
        {
            PushNextViewController();
        }
    }
    #endregion

    #region PUBLIC
    public void PushNextViewController()
    {
        // Pushing during a transition is skipped silently rather than queued, so a caller that
        // needs the push has to call again later.
        if (NavigationController != null && !NavigationController.IsInTransition)
        {
            // A non-null nextViewController overrides the serialized default until it is set back
            // to null.
            if (nextViewController == null)
            {
                NavigationController.PushViewController(defaultNextViewController, true);
            }
            else
            {
                NavigationController.PushViewController(nextViewController, true);
            }
        }
    }

    public void SetViewControllerToPush(TSViewController viewController)
    {
        nextViewController = viewController;
    }
    #endregion

}
