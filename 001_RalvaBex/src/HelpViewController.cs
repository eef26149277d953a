/*
 * Builds the help screen when the view is enabled. It loads the help categories from the data
 * sheet into the table, reloads the table as a coroutine, builds tabs from the table's categories
 * with the first one selected, and adds a Back legend button. Changing tabs switches the table's
 * category. The background in and out effects play as the view appears and disappears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class HelpViewController : BaseIngameOptionsViewController {
	[SerializeField]
	private TSEffectsGroup inEffectBackground;
	[SerializeField]
	private TSEffectsGroup outEffectBackground;
    [SerializeField]
    private HelpTableViewHandler tableView;
    [SerializeField]
    private TabBarMenuHandler tabBarMenuHandler;
		
	public override void OnViewEnabled ()
	{
		List<DataHelpCategoryInformation> categoryInformations = DataSheet.HelpCategoryInformationModel.data;
		tableView.SetHelpCategoryInfo(categoryInformations);
		StartCoroutine(tableView.ReloadData());
		
		string defaultCategoryKey = null;
		// With no categories, the default tab key stays null.
		if(tableView.Categories.Count > 0)
			defaultCategoryKey = tableView.Categories[0];
			
		tabBarMenuHandler.SetAndReloadTabs(tableView.Categories, defaultCategoryKey);
		tabBarMenuHandler.onTabBarSelectionChanged += OnTabBarSelectionChanged;

		legend.Clear();
		legend.AddStandardButton(StandardButtonType.Back, Back);
	}

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);
		if(inEffectBackground != null)
			inEffectBackground.Play(true);
	}
	
	public override void ViewWillDisappear(bool animated)
	{
		base.ViewWillDisappear(animated);
		if(outEffectBackground != null)
			outEffectBackground.Play(true);
	}

    private void OnTabBarSelectionChanged(string identifier) {
        tableView.SetCategory(identifier);
    }
}
