using System;
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop category items grid.
/// </summary>
public class ShopCategoryItemsGridViewHandler : SelectableGridViewHandler<ShopCategoryItemsGridViewCell, ShopCategoryItemData> {
    /// <summary>
    /// Sent when an item has been selected.
    /// </summary>
    public const string MESSAGE_ITEM_SELECTED = "Item Selected";
    
    /// <summary>
    /// Sent when the select button of a cell has been pressed or when enter is pressed.
    /// </summary>
    public const string MESSAGE_ITEMBUTTON_PRESSED = "Item Button Pressed";

    // Local references.
    [SerializeField] private Button shopSelectButton;
    /// <summary>
    /// These fields are shared by all three item kinds; each FillShopInformation_* variant decides
    /// which of them are visible.
    /// </summary>
    [SerializeField] private TextMeshProUGUI shopItemName;
    [SerializeField] private TextMeshProUGUI shopItemDescription;
    [SerializeField] private TextMeshProUGUI shopItemCost;
    [SerializeField] private Image shopItemImage;
    [SerializeField] private Image shopItemLogoImage;
    [SerializeField] private ReplacerTextElement textElementRunningCost;
    [SerializeField] private ReplacerTextElement textElementFuelCapacity;
    [SerializeField] private ReplacerTextElement textElementFuelUsage;
    [SerializeField] private ReplacerTextElement textElementEnginePower;
    [SerializeField] private ReplacerTextElement textElementMaxSpeed;
    [SerializeField] private ReplacerTextElement textElementEnginePowerRequired;
    [SerializeField] private ReplacerTextElement textElementWorkingSpread;
    [SerializeField] private ReplacerTextElement textElementWorkingSpeed;
    [SerializeField] private ReplacerTextElement textElementLoadCapacity;
    [SerializeField] private ReplacerTextElement textElementInitialHealth;
    [SerializeField] private TextMeshProUGUI textElementOriginalPrice;
    
    [SerializeField] private GameObject originalPriceContainer;

    /// <summary>
    /// Each entry shows or hides itself from the allowed storage types of the shown item, so every
    /// fill path must call SetVisibility to clear icons left by the previous item.
    /// </summary>
    [SerializeField] private List<VehicleCapabilityImage> vehicleCapabilities;

    private EconomyManager EconomyManager => SingleSceneSingleton<EconomyManager>.Instance;


    /// <summary>
    /// The Unity Start method.
    /// </summary>
    protected override void Start() {
        base.Start();
        // Pressing the panel's select button behaves the same as pressing submit on the
        // controller.
        shopSelectButton.onClick.AddListener(() => { OnShopSelectButtonPressed(); });
    }

    /// <inheritdoc />
    public override void OnCellHighlighted(SelectableGridViewCell<ShopCategoryItemData> cell) {
        base.OnCellHighlighted(cell);
        // Highlighting alone refreshes the detail panel, so the panel follows the cursor before
        // anything is chosen.
        FillShopInformation(cell.data);
    }

    /// <summary>
    /// Is called by a specific cell when the shop button has been pressed.
    /// </summary>
    public void OnShopButtonPressed() {
        // The range check keeps a press from sending a message when nothing is selected or the
        // list has shrunk.
        if (SelectedCell >= 0 && SelectedCell < cells.Count) {
            TriggerOnSendMessage(MESSAGE_ITEMBUTTON_PRESSED, cells[SelectedCell].data);
        }
    }

    /// <summary>
    /// The Unity Update method.
    /// </summary>
    protected void Update() {
        // If the popup is showing we prevent normal input.
        if (TSPopup.IsShowingPopup()) {
            // Returning here keeps a submit press meant for the popup from also buying or opening
            // the highlighted item.
            return;
        }

        if (player.GetButtonDown("UISubmit")) {
            OnShopSelectButtonPressed();
        }
    }

    /// <summary>
    /// On the shop select button pressed.
    /// </summary>
    protected void OnShopSelectButtonPressed() {
        // Unlike OnShopButtonPressed this does no range check, so GetSelectedCell is expected to
        // return a cell whenever submit can be pressed.
        ShopCategoryItemsGridViewCell cell = GetSelectedCell();
        FillShopInformation(cell.data);
        TriggerOnSendMessage(MESSAGE_ITEMBUTTON_PRESSED, cell.data);
    }

    /// <summary>
    /// Fills the shop information.
    /// </summary>
    /// <param name="data"></param>
    private void FillShopInformation(ShopCategoryItemData data) {
        // Items that are none of the three known kinds leave the panel showing the previous item.
        if (data.data is DataAttachment) {
            FillShopInformation_Attachment(data.data as DataAttachment);
        } else if (data.data is DataVehicle) {
            FillShopInformation_Vehicle(data.data as DataVehicle);
        } else if (data.data is DataLivestock) {
            FillShopInformation_Livestock(data.data as DataLivestock);
        }
    }

    /// <summary>
    /// Fills the shop information attachment.
    /// </summary>
    /// <param name="data"></param>
    private void FillShopInformation_Attachment(DataAttachment data) {
        // Activate attachment data and turn off everything else.
        SetAttachmentGameObjects(true);
        // The vehicle group is turned off after the attachment group is turned on; the two groups
        // share no element, but running cost is in the vehicle group and is turned back on just
        // below.
        SetVehicleGameObjects(false);
        SetLivestockGameObjects(false);
    
        // Running cost belongs to the vehicle group, so it must be re-enabled after
        // SetVehicleGameObjects(false) hid it.
        textElementRunningCost.gameObject.SetActive(true);
        
        shopItemLogoImage.gameObject.SetActive(true);
        
        // Set the texts of the clicked cell.
        GUIUtil.SetTextLocalization(shopItemName, data.nameKey);
        GUIUtil.SetTextLocalization(shopItemDescription, data.descriptionKey);

        // Set the images of the clicked cell.
        IconResources.LoadIconToImage(
            shopItemImage, IconFolderTypes.Attachments, IconSizeTypes.X512, data.identifier);
        IconResources.LoadIconToImage(
            shopItemLogoImage, IconFolderTypes.Brands, IconSizeTypes.X256, data.shopBrand);

        // Set the texts where word replacing is used.
        textElementEnginePowerRequired.ReplaceText(data.requiredHP.ToString());
        textElementLoadCapacity.ReplaceText(data.capacity.ToString());
        textElementRunningCost.ReplaceText(data.maintenance.ToString());
        textElementWorkingSpread.ReplaceText(data.workingSize.ToString());
        textElementWorkingSpeed.ReplaceText(data.workspeed.ToString());

        int price = data.price;
        if(data.identifier == EconomyManager.saleItem)
        {
            // The sale item costs 80 percent of list price, truncated toward zero; for example
            // 12345 becomes 9876.
            price = (int)(price * 0.8f);

            // The original-price container is shown only for the sale item and is hidden again for
            // any other item, because the panel is reused.
            if (!originalPriceContainer.gameObject.activeInHierarchy) {
                originalPriceContainer.gameObject.SetActive(true);
            }
            
            // The struck-out original price is the plain number, while the sale price below goes
            // through the currency formatter.
            textElementOriginalPrice.SetText(data.price.ToString());
        } else if (originalPriceContainer.gameObject.activeInHierarchy) {
            originalPriceContainer.gameObject.SetActive(false);
        }

        shopItemCost.SetText(UnitsUtil.CurrencyToString(price));

        // A copy is passed so SetVisibility works on a list rather than on the item's own storage
        // types.
        List<FarmStorageType> dataAllowedStorageTypes = new List<FarmStorageType>(data.AllowedStorageTypes);
        foreach (VehicleCapabilityImage vehicleCapability in vehicleCapabilities) {
            vehicleCapability.SetVisibility(dataAllowedStorageTypes);
        }
    }

    /// <summary>
    /// Fills the shop information vehicle.
    /// </summary>
    /// <param name="data"></param>
    private void FillShopInformation_Vehicle(DataVehicle data) {
        // Activate vehicle data and turn off everything else.
        SetAttachmentGameObjects(false);
        // Load capacity is in the attachment group and is hidden here; it is shown again only when
        // the vehicle has storage.
        SetVehicleGameObjects(true);
        SetLivestockGameObjects(false);
        
        shopItemLogoImage.gameObject.SetActive(true);
        
        // Set the texts of the clicked cell.
        GUIUtil.SetTextLocalization(shopItemName, data.nameKey);
        GUIUtil.SetTextLocalization(shopItemDescription, data.descriptionKey);

        // Set the images of the clicked cell.
        IconResources.LoadIconToImage(
            shopItemImage, IconFolderTypes.Vehicles, IconSizeTypes.X512, data.identifier);
        IconResources.LoadIconToImage(
            shopItemLogoImage, IconFolderTypes.Brands, IconSizeTypes.X256, data.shopBrand);

        // Set the texts where word replacing is used.
        if (data.storageCapacity > 0) {
            // Vehicles with zero or negative storage capacity keep the load capacity line hidden.
            textElementLoadCapacity.gameObject.SetActive(true);
            textElementLoadCapacity.ReplaceText(data.storageCapacity.ToString());
        }

        textElementEnginePower.ReplaceText(data.horsepower.ToString());
        textElementFuelCapacity.ReplaceText(data.fuelTankSize.ToString());
        textElementFuelUsage.ReplaceText(data.fuelUsage.ToString());
        textElementMaxSpeed.ReplaceText(data.driveSpeed.ToString());
        textElementRunningCost.ReplaceText(data.maintenance.ToString());
        
        int price = data.price;
        if(data.identifier == EconomyManager.saleItem)
        {
            // Same sale rule as for attachments: 80 percent of list price, truncated.
            price = (int)(price * 0.8f);

            if (!originalPriceContainer.gameObject.activeInHierarchy) {
                originalPriceContainer.gameObject.SetActive(true);
            }

            textElementOriginalPrice.SetText(data.price.ToString());
        } else if (originalPriceContainer.gameObject.activeInHierarchy) {
            originalPriceContainer.gameObject.SetActive(false);
        }
        
        shopItemCost.SetText(UnitsUtil.CurrencyToString(price));

        List<FarmStorageType> dataAllowedStorageTypes = new List<FarmStorageType>(data.AllowedStorageTypes);
        foreach (VehicleCapabilityImage vehicleCapability in vehicleCapabilities) {
            vehicleCapability.SetVisibility(dataAllowedStorageTypes);
        }
    }

    /// <summary>
    /// Fills the shop information livestock.
    /// </summary>
    /// <param name="data"></param>
    private void FillShopInformation_Livestock(DataLivestock data) {
        // Activate livestock data and turn off everything else.
        SetAttachmentGameObjects(false);
        SetVehicleGameObjects(false);
        SetLivestockGameObjects(true);
        
        // Livestock have no brand, so the logo is hidden instead of keeping the previous brand.
        shopItemLogoImage.gameObject.SetActive(false);
        
        // Set the texts of the clicked cell.
        GUIUtil.SetTextLocalization(shopItemName, data.nameKey);
        GUIUtil.SetTextLocalization(shopItemDescription, data.descriptionKey);

        // Set the images of the clicked cell.
        IconResources.LoadIconToImage(
            shopItemImage, IconFolderTypes.Livestock, IconSizeTypes.X512, data.identifier);

        // Hide the sale notification.
        originalPriceContainer.SetActive(false);

        // Set the texts where word replacing is used.
        textElementInitialHealth.ReplaceText(data.initialHealth.ToString());

        // The price comes from the livestock model using identifier and initial health, and sale
        // discounts never apply to livestock.
        int price = DataSheet.LivestockModel.GetBuyPriceForAnimal(data.identifier, data.initialHealth);
        shopItemCost.SetText(UnitsUtil.CurrencyToString(price));

        // An empty list hides every capability icon.
        List<FarmStorageType> dataAllowedStorageTypes = new List<FarmStorageType>();
        foreach (VehicleCapabilityImage vehicleCapability in vehicleCapabilities) {
            vehicleCapability.SetVisibility(dataAllowedStorageTypes);
        }
    }

    /// <summary>
    /// Sets the vehicle game objects state.
    /// </summary>
    /// <param name="state"></param>
    private void SetVehicleGameObjects(bool state) {
        textElementEnginePower.gameObject.SetActive(state);
        textElementFuelCapacity.gameObject.SetActive(state);
        textElementFuelUsage.gameObject.SetActive(state);
        textElementMaxSpeed.gameObject.SetActive(state);
        // Running cost is part of this group even though attachments also show it.
        textElementRunningCost.gameObject.SetActive(state);
    }

    /// <summary>
    /// Sets the attachment game objects state.
    /// </summary>
    /// <param name="state"></param>
    private void SetAttachmentGameObjects(bool state) {
        textElementEnginePowerRequired.gameObject.SetActive(state);
        // Load capacity is part of this group even though vehicles can also show it.
        textElementLoadCapacity.gameObject.SetActive(state);
        textElementWorkingSpeed.gameObject.SetActive(state);
        textElementWorkingSpread.gameObject.SetActive(state);
    }
    
    /// <summary>
    /// Sets the livestock game objects state.
    /// </summary>
    /// <param name="state"></param>
    private void SetLivestockGameObjects(bool state) {
        textElementInitialHealth.gameObject.SetActive(state);
    }
}
