/*
 * Fills one shared detail panel for an owned vehicle or attachment, with its name, description,
 * sell price, stats, icons and storage capability badges. Each SetData overload looks up the
 * static data sheet entry by identifier, then sets every stat element active or inactive itself.
 * This matters because the same UI objects serve both kinds, so calling either overload after the
 * other leaves no stale rows from the previous item. The sell button is hidden while a worker uses
 * the item, and the sell price comes from the scene's EquipmentManager.
 */
using System;
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class VehicleSelectViewHandler : MonoBehaviour {
    /// <summary>
    /// Public so other code can hook the sell action; each SetData call toggles its visibility.
    /// </summary>
    [SerializeField] public Button sellButton;

    [SerializeField] private Image imageItem;
    [SerializeField] private Image imageLogo;

    [SerializeField] private TextMeshProUGUI itemNameText;
    [SerializeField] private TextMeshProUGUI itemDescriptionText;
    [SerializeField] private TextMeshProUGUI sellPriceText;

    [SerializeField] private ReplacerTextElement replaceTextUpgradedHorsePower;
    [SerializeField] private ReplacerTextElement replaceTextCostPerHour;
    [SerializeField] private ReplacerTextElement replaceTextFuelTankSize;
    [SerializeField] private ReplacerTextElement replaceTextFuelUsage;
    [SerializeField] private ReplacerTextElement replaceTextHorsePower;
    [SerializeField] private ReplacerTextElement replaceTextMaxSpeed;
    [SerializeField] private ReplacerTextElement replaceTextMinimalHorsePowerNeeded;
    [SerializeField] private ReplacerTextElement replaceTextAttachmentSpread;
    [SerializeField] private ReplacerTextElement replaceTextWorkingSpeed;
    [SerializeField] private ReplacerTextElement replaceTextStorageCapacity;

    /// <summary>
    /// Shown only for vehicles whose player data has a front loader, and always hidden for
    /// attachments.
    /// </summary>
    [SerializeField] private GameObject frontloaderUpgradedContainer;

    [SerializeField] private ReplacerImageColorElement imagePaintColor;

    /// <summary>
    /// Each badge decides its own visibility from the item's allowed storage types.
    /// </summary>
    [SerializeField] private List<VehicleCapabilityImage> vehicleCapabilities;
    
    /// <summary>
    /// Sets the data of a vehicle.
    /// </summary>
    /// <param name="playerVehicle"></param>
    public void SetData(PlayerVehicle playerVehicle) {
        // The data sheet gives the base stats, and the PlayerVehicle gives the stats it has now.
        DataVehicle dataVehicle = DataSheet.VehicleModel.GetById(playerVehicle.typeIdentifier);
        
        // Set text fields first
        GUIUtil.SetTextLocalization(itemNameText, dataVehicle.nameKey);
        GUIUtil.SetTextLocalization(itemDescriptionText, dataVehicle.descriptionKey);

        // The upgrade is current horsepower minus the base value, e.g. 120 now against a base of
        // 100 shows 20; 0 or less hides the row.
        float upgradedHorsePower = playerVehicle.HorsePower - dataVehicle.horsepower;

        // The sell price is written as a plain number, not through CurrencyToString.
        int playerVehicleSellPrice = EquipmentManager.GetEquipmentSellPrice(playerVehicle);
        GUIUtil.SetText(sellPriceText, playerVehicleSellPrice.ToString());

        if (upgradedHorsePower > 0) {
            replaceTextUpgradedHorsePower.gameObject.SetActive(true);
            replaceTextUpgradedHorsePower.ReplaceText(upgradedHorsePower.ToString());
        } else {
            replaceTextUpgradedHorsePower.gameObject.SetActive(false);
        }

        replaceTextCostPerHour.gameObject.SetActive(true);
        replaceTextCostPerHour.ReplaceText(dataVehicle.maintenance.ToString());

        replaceTextFuelTankSize.gameObject.SetActive(true);
        // Tank size comes from the vehicle's own fuel tank rather than the data sheet.
        replaceTextFuelTankSize.ReplaceText(playerVehicle.fuelTank.GetMaxCapacity().ToString());
        
        replaceTextFuelUsage.gameObject.SetActive(true);
        replaceTextFuelUsage.ReplaceText(dataVehicle.fuelUsage.ToString());
        
        replaceTextHorsePower.gameObject.SetActive(true);
        // Shows current horsepower, upgrades included, while max speed and fuel usage stay at the
        // data sheet values.
        replaceTextHorsePower.ReplaceText(playerVehicle.HorsePower.ToString());
        
        replaceTextMaxSpeed.gameObject.SetActive(true);
        replaceTextMaxSpeed.ReplaceText(dataVehicle.driveSpeed.ToString());

        // These rows are attachment stats, so they are hidden for a vehicle.
        replaceTextMinimalHorsePowerNeeded.gameObject.SetActive(false);
        replaceTextAttachmentSpread.gameObject.SetActive(false);
        replaceTextWorkingSpeed.gameObject.SetActive(false);
        replaceTextStorageCapacity.gameObject.SetActive(false);

        imagePaintColor.ReplaceColor(playerVehicle.GetPaintColor());
        frontloaderUpgradedContainer.SetActive(playerVehicle.PlayerVehicleData.hasFrontLoader);

        // A vehicle in use by a worker cannot be offered for sale, so the button is hidden.
        if (playerVehicle.PlayerVehicleData.isInUseByWorker) {
            sellButton.gameObject.SetActive(false);
        } else {
            sellButton.gameObject.SetActive(true);
        }

        IconResources.LoadIconToImage(imageItem, IconFolderTypes.Vehicles, IconSizeTypes.X512, dataVehicle.identifier);
        IconResources.LoadIconToImage(imageLogo, IconFolderTypes.Brands, IconSizeTypes.X256, dataVehicle.shopBrand);
        
        // The storage types are copied into a list before being passed to each badge.
        List<FarmStorageType> dataAllowedStorageTypes = new List<FarmStorageType>(dataVehicle.AllowedStorageTypes);
        foreach (VehicleCapabilityImage vehicleCapability in vehicleCapabilities) {
            vehicleCapability.SetVisibility(dataAllowedStorageTypes);
        }
    }
    
    /// <summary>
    /// Sets the data of a vehicle attachment.
    /// </summary>
    /// <param name="vehicleAttachment"></param>
    public void SetData(VehicleAttachment vehicleAttachment) {
        // The paint colour is not touched here and keeps what the last vehicle set.
        DataAttachment dataAttachment = DataSheet.AttachmentModel.GetById(vehicleAttachment.AttachmentIdentifier);
        
        // Set text fields first
        GUIUtil.SetTextLocalization(itemNameText, dataAttachment.nameKey);
        GUIUtil.SetTextLocalization(itemDescriptionText, dataAttachment.descriptionKey);

        // Uses the same sell price lookup as vehicles, passing the attachment.
        int vehicleSellPrice = EquipmentManager.GetEquipmentSellPrice(vehicleAttachment);
        GUIUtil.SetText(sellPriceText, vehicleSellPrice.ToString());
        
        // These are vehicle-only rows and are hidden so a previously shown vehicle leaves none
        // behind.
        replaceTextCostPerHour.gameObject.SetActive(false);
        replaceTextFuelTankSize.gameObject.SetActive(false);
        replaceTextFuelUsage.gameObject.SetActive(false);
        replaceTextHorsePower.gameObject.SetActive(false);
        replaceTextAttachmentSpread.gameObject.SetActive(false);

        replaceTextUpgradedHorsePower.gameObject.SetActive(false);
        // Max speed is a vehicle stat and is hidden for attachments.
        replaceTextMaxSpeed.gameObject.SetActive(false);
        // Attachment rows show required horsepower, working speed and storage capacity from the
        // data sheet.
        replaceTextMinimalHorsePowerNeeded.gameObject.SetActive(true);
        replaceTextMinimalHorsePowerNeeded.ReplaceText(dataAttachment.requiredHP.ToString());
        
        replaceTextWorkingSpeed.gameObject.SetActive(true);
        replaceTextWorkingSpeed.ReplaceText(dataAttachment.workspeed.ToString());
        
        replaceTextStorageCapacity.gameObject.SetActive(true);
        replaceTextStorageCapacity.ReplaceText(dataAttachment.capacity.ToString());

        // An attachment never shows the front loader upgrade.
        frontloaderUpgradedContainer.SetActive(false);

        // As with vehicles, the sell button is hidden while a worker uses the attachment.
        if (vehicleAttachment.playerAttachmentData.isInUseByWorker) {
            sellButton.gameObject.SetActive(false);
        } else {
            sellButton.gameObject.SetActive(true);
        }

        // The item icon comes from the attachments folder and the logo from the brands folder,
        // keyed by shopBrand.
        IconResources.LoadIconToImage(imageItem, IconFolderTypes.Attachments, IconSizeTypes.X512, dataAttachment.identifier);
        IconResources.LoadIconToImage(imageLogo, IconFolderTypes.Brands, IconSizeTypes.X256, dataAttachment.shopBrand);

        List<FarmStorageType> dataAllowedStorageTypes = new List<FarmStorageType>(dataAttachment.AllowedStorageTypes);
        foreach (VehicleCapabilityImage vehicleCapability in vehicleCapabilities) {
            vehicleCapability.SetVisibility(dataAllowedStorageTypes);
        }
    }
    
    /// <summary>
    /// The equipment manager.
    /// </summary>
    private static EquipmentManager EquipmentManager => SingleSceneSingleton<EquipmentManager>.Instance;
}
