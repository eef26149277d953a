/*
 * Shows the credits screen: on appearing it puts a single Back entry in the button legend, on
 * becoming enabled it restarts the credits effects, and Back pops it off the navigation stack.
 */
using Rewired;
using FENRIREX;
using UnityEngine;

public class CreditsViewController : TSViewController
{
    [SerializeField]
    private TSEffectsGroup creditsFlow;
    [SerializeField]
    private LegendButtonController legend;

    public override void ViewWillAppear(bool animated)
    {
        if(legend != null)
        {
            legend.Clear();
            legend.AddStandardButton( StandardButtonType.Back, OnPressBack);
        }
    }

    public override void OnViewEnabled()
    {
        if ( creditsFlow != null )
        {
            creditsFlow.Play( true );
        }
    }

    public void OnPressBack()
    {
        // Ignored during a transition so a repeated Back press cannot pop twice.
        if( NavigationController == null || NavigationController.IsInTransition)
            return;

        NavigationController.PopViewController( true );
        legend.Clear();
    }
}
