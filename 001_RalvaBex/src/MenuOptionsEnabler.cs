/*
 * Pushes the options view onto the given navigation controller after activating companion objects;
 * OnOptionsHidden deactivates them again.
 */
using UnityEngine;
using FENRIREX;

public class MenuOptionsEnabler : MonoBehaviour
{
    [SerializeField]
    private TSViewController optionsViewController;

    [SerializeField]
    private GameObject[] otherObjectsToEnable;

    public void ShowOptions(TSNavigationController navigationController)
    {
        // With no controller, or one in a transition, nothing is enabled and nothing is pushed.
        if (navigationController == null || navigationController.IsInTransition)
        {
            return;
        }

        for (int i = 0; i < otherObjectsToEnable.Length; i++)
        {
            otherObjectsToEnable[i].SetActive(true);
        }

        navigationController.PushViewController(optionsViewController, true);
    }

    public void OnOptionsHidden()
    {
        for (int i = 0; i < otherObjectsToEnable.Length; i++)
        {
            otherObjectsToEnable[i].SetActive(false);
        }
    }
}
