/*
 * Base for HUD panels: Show and Hide set isShowing and toggle the GameObject; HUDViewController
 * drives them, and subclasses check isShowing before updating.
 */
using UnityEngine;

public class HUDViewBase : MonoBehaviour
{
    protected bool isShowing;

    //---------------------
    // ##### PUBLIC #####
    //---------------------

    public virtual void Show() {
        isShowing = true;
        if (this.gameObject != null) {
            this.gameObject.SetActive(true);
        }
    }

    public virtual void Hide() {
        isShowing = false;
        if (this.gameObject != null) {
            this.gameObject.SetActive(false);
        }
    }
}
