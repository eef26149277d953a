/*
 * Lists every pen type from the data sheet, keeps a stats panel in step with the selected entry,
 * and opens the buy/sell view in selling mode for the matching player pen. Selection changes
 * arrive through the list handler's OnSendMessage event. The event is subscribed when the view is
 * enabled and unsubscribed when it is disabled. The pen for the current selection is kept in
 * activeStatsPenObject for the sell action.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using TSInput;
using Player = Rewired.Player;

public class LivestockViewController : BaseIngameOptionsViewController
{
	[SerializeField] private LivestockBuySellViewController livestockBuySellViewController;

	[SerializeField] private LivestockViewHandler livestockViewHandler;
	[SerializeField] private LivestockStatsView livestockStatsView;

	private PenObject activeStatsPenObject;

	private FarmGroupsManager FarmGroupsManager => SingleSceneSingleton<FarmGroupsManager>.Instance;
	private FarmGroup PlayerFarmGroup => FarmGroupsManager.GetPlayerFarmGroup();

	private Player playerInput;

	void Start()
	{
		// Input comes from Rewired player 0, which is fetched once here instead of on every frame.
		playerInput = SingleSceneSingleton<TSInputManager>.Instance.GetRewiredPlayer(0);
	}

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);
	}

	public override void OnViewEnabled()
	{
		base.OnViewEnabled();

		List<DataPen> allPens = DataSheet.PenModel.data;
		livestockViewHandler.SetDataSet(allPens);
		livestockViewHandler.ReloadData();
		livestockViewHandler.SelectCell(0, true);

		livestockViewHandler.OnSendMessage += OnSendMessage;

		DataLivestock firstPen = DataSheet.LivestockModel.GetById("LS_" + livestockViewHandler.GetSelectedCell().data.Type);
		// Sending the first selection through the same handler fills in the stats panel and the
		// active pen right away, before the list reports any selection change.
		OnSendMessage("Category Selected", livestockViewHandler.GetSelectedCell().data.identifier);
	}

	public override void ViewDidDisappear(bool animated)
	{
		base.ViewDidDisappear(animated);

		EventSystem.current.SetSelectedGameObject(null);
	}

	public override void OnViewDisabled()
	{
		base.OnViewDisabled();

		livestockViewHandler.OnSendMessage -= OnSendMessage;
	}

    void Update()
    {
        if (TSPopup.IsShowingPopup())
            return;

        if (playerInput.GetButtonDown("UISubmit")) OnPressSell();
    }

    private void OnSendMessage(string message, object args)
	{
		if (!SingleSceneSingleton<FarmGroupsManager>.Exists) return;

		PenObject pen = null;
		// Any other message, a null argument or a missing player farm group leaves the pen null,
		// so the active pen is cleared and the stats view receives null.
		if (message == "Category Selected" && args != null && PlayerFarmGroup != null)
		{
			pen = PlayerFarmGroup.GetPen(args.ToString());
		}

		activeStatsPenObject = pen;

		livestockStatsView.UpdateView(pen, args as string);
	}

	public void OnPressSell()
	{
		if (NavigationController == null || NavigationController.IsInTransition) return;

		// A null pen shows a not-yet popup and an empty pen shows a can't-sell popup. Only a pen
		// with at least one animal opens the selling view.
		if (activeStatsPenObject == null)
		{
			TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Normal, "farm_cant_do_this_yet_title", "farm_cant_do_this_yet_message");
		}
		else if (activeStatsPenObject.GetPenData().CurrentAnimalCount > 0)
		{				            
			livestockBuySellViewController.SetData(activeStatsPenObject, true);
			NavigationController.PushViewController(livestockBuySellViewController);
		}
		else
		{
			TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Normal, "livestock_cant_sell_title", "livestock_cant_sell_message");
		}
	}
}
