using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles a POI, that is supposed to open the supply panel for the current attachment of the 
/// PlayerVehicle.
/// </summary>
public class POIFarmSupplies : PointOfInterest
{
    // <summary>
    // Reference to the FarmGroupData of the silo.
    private FarmGroupData farmData;

    // <summary>
    // Gets the price increase for products.
    /// </summary>    
    public float productPriceIncrease
    {
        get
        {
            if (SingleSceneSingleton<PlaySettingsManager>.Exists)
            {
                // Throws if the manager exists but no difficulty data has been set up yet, for
                // example before loading or after a reset.
                return PlaySettingsManager.CurrentDifficultyData.materialPriceIncrease;
            }
            return 0.0f;
        }
    }

    /// <summary>
    /// Tries to get the storage of the first attachment connected to the player vehicle.
    /// </summary>
    /// <returns>False if no attachment with a valid storage can be found.</returns>
    /// <param name="attachmentStorage">The FarmStorage instance of the first attachment.</param>    
    private bool TryGetAttachmentStorage(out FarmStorage attachmentStorage)
    {
        attachmentStorage = null;
        if (PlayerGroupManager.PlayerGroup == null)
        {
            return false;
        }
        if (PlayerGroupManager.PlayerGroup.vehicle == null)
        {
            return false;
        }
        List<VehicleAttachment> connectedAttachments = PlayerGroupManager.PlayerGroup.vehicle.GetConnectedAttachments();
        if (connectedAttachments.Count == 0)
        {
            return false;
        }
        // Only the first connected attachment is used; its storage may still be null, and true is
        // returned anyway.
        attachmentStorage = connectedAttachments[0].playerAttachmentData.storage;
        return true;
    }

    /// <summary>
    /// Sets the FarmGroupData instance of the silo.
    /// </summary>
    /// <param name="farmData">The FarmGroupData instance of the Silo.</param>    
    public void SetFarmData(FarmGroupData farmData)
    {
        this.farmData = farmData;
    }

    // <summary>
    /// Handles the action to performe when the player interacts with this POI.
    // </summary>
    public override void PerformActionHandler()
    {
        base.PerformActionHandler();

        FarmStorage farmStorage;
        if (TryGetAttachmentStorage(out farmStorage))
        {
            // Show storage UI, where the player can transfer the yields between the siloStorage and the
            // attachmentStorage.
            InGameGUIManager.Instance.ShowSiloStorage(farmData.storage, farmStorage);
        }
    }

    // <summary>
    /// Displays the UI of this POI.
    // </summary>
    public override void ShowUIElementHandler()
    {
        base.ShowUIElementHandler();
        // Nothing to display yet
    }

    // <summary>
    /// Disables the UI of this POI.
    // </summary>
    public override void DisableUIElementHandler()
    {
        base.DisableUIElementHandler();
        // Nothing to display yet
    }

    /// <summary>
    /// Gets the PlaySettingsManager instance as a property.
    /// </summary>
    private PlaySettingsManager PlaySettingsManager
    {
        get
        {
            return SingleSceneSingleton<PlaySettingsManager>.Instance;
        }
    }
}
