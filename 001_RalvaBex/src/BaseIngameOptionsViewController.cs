/*
 * Options screen base that, while shown, offers a single Back legend entry; pressing it closes the
 * in-game options menu if that manager exists. Subclasses may override the back handler.
 */
using FENRIREX;
using UnityEngine;

public class BaseIngameOptionsViewController : TSViewController
{
    [SerializeField] protected LegendButtonController legend;

    public override void ViewWillAppear(bool animated) {
        if (legend != null) {
            legend.Clear();
            legend.AddStandardButton(StandardButtonType.Back, OnPressCustomBack, 0);
        }
    }

    public override void ViewDidDisappear(bool animated) {
        if (legend != null) {
            legend.Clear();
        }
    }

    public virtual void OnPressCustomBack() {
        if (SingleSceneSingleton<InGameGUIManager>.Exists) {
            InGameGUIManager.Instance.HideOptionsMenu();
        }
    }
}
