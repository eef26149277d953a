/*
 * Shows one vehicle or one attachment and lets the player sell it. Each SetData overload stores
 * its item, clears the other field and fills the breadcrumb and view handler, so selling acts on
 * whichever was set last. Selling works from the sell button or UISubmit, skips items a worker is
 * using, flags the in-game options for saving and returns to the root view.
 */
using Rewired;
using TMPro;
using FENRIREX;
using TSInput;
using UnityEngine;

public class VehicleSelectViewController : TSViewController
{
    #region Private Fields
    [SerializeField]
    private VehicleSelectViewHandler viewHandler;
    [SerializeField]
    private LegendButtonController legend;
    [SerializeField]
    private TextMeshProUGUI textBreadCrumb;

    private PlayerVehicle playerVehicle;
    private VehicleAttachment vehicleAttachment;
    #endregion

    #region Private Propeties
    private Player PlayerInput
    {
        get { return SingleSceneSingleton<TSInputManager>.Instance.GetPrimaryPlayer(); }
    }
    #endregion

    #region Initialization
    /// <summary>
    /// This will be called whenever the view becomes the top view controller and will stay active.
    /// </summary>
    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        legend.Clear();
        // The legend is rebuilt each time the view becomes the top view, with Back as its only
        // entry.
        legend.AddStandardButton( StandardButtonType.Back, OnPressBack);
    }

    public void Start()
    {
        viewHandler.sellButton.onClick.AddListener( () => OnSellButtonPressed() );
    }

    public void SetData(PlayerVehicle playerVehicle)
    {
        this.playerVehicle = playerVehicle;
        this.vehicleAttachment = null;
        // A missing vehicle or sheet data leaves the breadcrumb text as it was; the view handler
        // is still given the value.
        if (playerVehicle != null && playerVehicle.SheetData != null)
        {
            GUIUtil.SetTextLocalization(textBreadCrumb, playerVehicle.SheetData.nameKey);
        }
        viewHandler.SetData(playerVehicle);
    }
    #endregion

    #region Update
    public void Update()
    {
        if (PlayerInput == null)
            return;

        // Submit sells immediately, with no confirmation, but not while the navigation controller
        // is mid-transition.
        if((NavigationController != null) &&
            (!NavigationController.IsInTransition))
        {
            if(PlayerInput.GetButtonDown("UISubmit"))
            {
                OnSellButtonPressed();
            }
        }
    }
    #endregion
    #region Public Functions
    public void SetData(VehicleAttachment vehicleAttachment)
    {
        this.vehicleAttachment = vehicleAttachment;
        this.playerVehicle = null;
        if (this.vehicleAttachment != null && this.vehicleAttachment.sheetData != null)
        {
            GUIUtil.SetTextLocalization(textBreadCrumb, this.vehicleAttachment.sheetData.nameKey);
        }
        viewHandler.SetData(vehicleAttachment);
    }
    #endregion
    #region Event Callback Functions
    private void OnSellButtonPressed()
    {
        // Checked in order: a set vehicle in use by a worker makes the press do nothing, since the
        // attachment field is null whenever a vehicle is set.
        if (playerVehicle != null && !playerVehicle.PlayerVehicleData.isInUseByWorker)
        {
            SingleSceneSingleton<EquipmentManager>.Instance.SellEquipment(playerVehicle);
            SingleSceneSingleton<InGameGUIManager>.Instance.GetIngameOptionsNavigationController().shouldSaveOnHide = true;
            // Returns to the root of the navigation stack rather than to the previous view.
            NavigationController.PopToRootViewController(true);
        }
        else if (vehicleAttachment != null && !vehicleAttachment.playerAttachmentData.isInUseByWorker)
        {
            SingleSceneSingleton<EquipmentManager>.Instance.SellEquipment(vehicleAttachment);
            SingleSceneSingleton<InGameGUIManager>.Instance.GetIngameOptionsNavigationController().shouldSaveOnHide = true;
            NavigationController.PopToRootViewController(true);
        }
    }

    private void OnPressBack()
    {
        if (NavigationController == null || NavigationController.IsInTransition)
            return;

        NavigationController.PopViewController(true);
    }
    #endregion
}
