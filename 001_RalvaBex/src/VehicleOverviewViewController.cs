/*
 * Lists the player's vehicles and attachments and acts on the selected row. Data comes from
 * EquipmentManager before the view appears, and the table is reloaded and the remembered row
 * reselected when the view is enabled. Input is accepted only between ViewDidAppear and the next
 * ViewWillAppear, and only while no popup shows. Submit opens the sell screen for the selected
 * item, and UI_Y asks for confirmation before moving the item back to a free shop spawn point. A
 * selected cell of -1 or past the end of the list means nothing is selected, and each action then
 * does nothing.
 */
using UnityEngine;
using Rewired;
using TSInput;
using TMPro;

public class VehicleOverviewViewController : BaseIngameOptionsViewController
{
    #region Private Fields
    [SerializeField]
    private VehicleOverviewTableViewHandler vehicleOverviewTableViewHandler;
    [SerializeField]
    private VehicleSelectViewController vehicleSelectViewController;
    #endregion

    #region Static References
    private EquipmentManager EquipmentManager
    {
        get { return SingleSceneSingleton<EquipmentManager>.Instance; }
    }

    private EquipmentSpawnPointManager EquipmentSpawnPointManager
    {
        get { return SingleSceneSingleton<EquipmentSpawnPointManager>.Instance; }
    }

    private Player PlayerInput
    {
        get { return SingleSceneSingleton<TSInputManager>.Instance.GetPrimaryPlayer(); }
    }
    #endregion 

    private bool isInputEnabled;

    private int selectedIndex = 0;

    #region UnityEvent Functions
    private void Update()
    {
        // Returns while any popup is open, so the buttons that confirm a popup do not also reset
        // or open items here.
        if (TSPopup.IsShowingPopup())
            return;

        if (isInputEnabled && PlayerInput != null)
        {
            // Both checks run, so UI_Y and UISubmit pressed in the same frame both act.
            if (PlayerInput.GetButtonDown("UI_Y"))
            {
                ResetEquipment();
            }
            if (PlayerInput.GetButtonDown("UISubmit"))
            {
                OnPressAccept();
            }
        }
    }
    #endregion

    #region Public Functions
    public void ResetSelection()
    {
        // Restarts at the first row; OnViewEnabled selects it the next time the view is enabled.
        selectedIndex = 0;
        vehicleOverviewTableViewHandler.ResetScrollerPosition();
    }
    #endregion

    #region Override TSController Functions
    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        //Don't handle input while the screen is animating
        isInputEnabled = false;

        // Without an EquipmentManager the table keeps whatever data it had.
        if (SingleSceneSingleton<EquipmentManager>.Exists)
        {
            vehicleOverviewTableViewHandler.SetVehicleData(SingleSceneSingleton<EquipmentManager>.Instance.GetCellData());
        }
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();
        vehicleOverviewTableViewHandler.ReloadData();

        // Counted after ReloadData so the clamp below uses the current rows. For example, index 4
        // with 3 cells becomes 2; with no cells the index becomes -1.
        var amountOfCells = vehicleOverviewTableViewHandler.GetNumberOfCells();
        //Make sure we don't select outside of bounds when there are fewer cells than before
        if (selectedIndex >= vehicleOverviewTableViewHandler.GetNumberOfCells())
            selectedIndex = amountOfCells - 1;

        vehicleOverviewTableViewHandler.SelectCell(selectedIndex, false, true);
    }

    public override void ViewWillDisappear(bool animated)
    {
        base.ViewWillDisappear(animated);
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
        //Only allow input when the screen has animated into place.
        isInputEnabled = true;
    }
    #endregion

    #region Event Callback Functions
    public void OnPressAccept()
    {
        if (vehicleOverviewTableViewHandler.SelectedCell == -1 || vehicleOverviewTableViewHandler.SelectedCell >= vehicleOverviewTableViewHandler.vehicles.Count)
            return;

        // equipmentIndex points into EquipmentManager.vehicles or EquipmentManager.attachments
        // depending on the row's type.
        var vehicle = vehicleOverviewTableViewHandler.vehicles[vehicleOverviewTableViewHandler.SelectedCell];
        if (vehicle.type == EquipmentType.Vehicle)
        {
            vehicleSelectViewController.SetData(EquipmentManager.vehicles[vehicle.equipmentIndex]);
        } 
        else if(vehicle.type == EquipmentType.Attachment)
        {
            vehicleSelectViewController.SetData(EquipmentManager.attachments[vehicle.equipmentIndex]);
        }

        NavigationController.PushViewController(vehicleSelectViewController, true);
        // Remembered so the same row is reselected when this view is enabled again after the sell
        // screen.
        selectedIndex = vehicleOverviewTableViewHandler.SelectedCell;
    }

    /// <summary>
    /// Runs as the confirmation callback of ResetEquipment. It needs an EquipmentSpawnPointManager
    /// and a shop spawn point holder with an empty point. Without a holder or an empty point it
    /// reports that no spot is free; without the manager it does nothing.
    /// </summary>
    private void ResetSelectedEquipment()
    {
        if (vehicleOverviewTableViewHandler.SelectedCell == -1 || vehicleOverviewTableViewHandler.SelectedCell >= vehicleOverviewTableViewHandler.vehicles.Count)
            return;

        if (SingleSceneSingleton<EquipmentSpawnPointManager>.Exists)
        {
            EquipmentSpawnPointHolder spawnPointHolder = EquipmentSpawnPointManager.GetShopSpawnPointHolder();
            if (spawnPointHolder != null && spawnPointHolder.GetEmptySpawnPoint() != null)
            {
                VehicleOverviewViewCellData vehicle = vehicleOverviewTableViewHandler.vehicles[vehicleOverviewTableViewHandler.SelectedCell];
                if (vehicle.type == EquipmentType.Vehicle)
                {
                    var playerVehicle = EquipmentManager.vehicles[vehicle.equipmentIndex];
                    // A vehicle the player group is currently in is refused with a popup.
                    if(PlayerGroupManager.PlayerGroup.vehicle == playerVehicle)
                    {
                        Debug.LogWarning("Cannot teleport vehicle while you are still in it!");
                        TSPopup.PushSingleButtonMessageLocalized( TSPopupPriority.Normal, "equipment_unsuccessful_reset_while_inside_title", "equipment_unsuccessful_reset_while_inside_message", "common_button_ok" );
                        return;
                    }
                    
                    // The move runs as a coroutine on this component, so Unity stops it if this
                    // GameObject is deactivated.
                    StartCoroutine(spawnPointHolder.ResetVehicleToSpawnPoint(playerVehicle));
                }
                else if (vehicle.type == EquipmentType.Attachment)
                {
                    var playerAttachment = EquipmentManager.attachments[vehicle.equipmentIndex];
                    // An attachment still hitched to a vehicle is refused with a popup.
                    if (playerAttachment.Connector.LinkedHitch != null)
                    {
                        Debug.LogWarning("Cannot teleport Attachment while it's attached to a vehicle!, yet..");
                        TSPopup.PushSingleButtonMessageLocalized( TSPopupPriority.Normal, "equipment_unsuccessful_reset_while_attached_title", "equipment_unsuccessful_reset_while_attached_message", "common_button_ok" );
                        return;
                    }
                    StartCoroutine(spawnPointHolder.ResetAttachmentToSpawnPoint(playerAttachment));
                }
                    
                // Pushed right after the reset coroutine starts, not when it finishes.
                TSPopup.PushSingleButtonMessageLocalized( TSPopupPriority.Normal, "equipment_successful_reset_title", "equipment_successful_reset_message", "common_button_ok" );
            }
            else
            {
                Debug.Log("There is no empty spot available!");
                TSPopup.PushSingleButtonMessageLocalized( TSPopupPriority.Normal, "equipment_no_reset_spot_available_title", "equipment_no_reset_spot_available_message", "common_button_ok" );
            }
        }
    }

    public void ResetEquipment()
    {
        if (vehicleOverviewTableViewHandler.SelectedCell == -1 || vehicleOverviewTableViewHandler.SelectedCell >= vehicleOverviewTableViewHandler.vehicles.Count)
            return;
        VehicleOverviewViewCellData vehicle = vehicleOverviewTableViewHandler.vehicles[vehicleOverviewTableViewHandler.SelectedCell];

        // Equipment in use by a worker cannot be reset; anything else gets a confirmation popup
        // that is given ResetSelectedEquipment as its callback.
        if ((vehicle.type == EquipmentType.Vehicle && EquipmentManager.vehicles[vehicle.equipmentIndex].PlayerVehicleData.isInUseByWorker) ||
            (vehicle.type == EquipmentType.Attachment && EquipmentManager.attachments[vehicle.equipmentIndex].playerAttachmentData.isInUseByWorker))
        {
            TSPopup.PushSingleButtonMessageLocalized( TSPopupPriority.Normal, "equipment_in_use_by_worker_title", "equipment_in_use_by_worker_message", "common_button_ok" );
        }
        else
        {
            TSPopup.PushDoubleButtonsMessageLocalized( TSPopupPriority.Normal, "equipment_reset_title", "equipment_reset_description", "common_button_ok", "common_button_cancel", ResetSelectedEquipment );
        }

    }
    #endregion
}
