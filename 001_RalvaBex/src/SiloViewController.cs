/*
 * Moves a chosen amount of one storage type from a source farm storage to a destination and also
 * lowers the player's farm supplies for supply types. SetRelatedStorages must be called before the
 * view is enabled, because OnViewEnabled offers only types held in the source and allowed in the
 * destination, and seeds the amount picker from the shown type. Changing the type re-seeds the
 * amount picker. Accepting, by button or submit input, performs the transfer and pops the view;
 * declining or cancelling only pops it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FENRIREX;
using Rewired;
using LinqExtensions;

public class SiloViewController : TSViewController
{
    [SerializeField] private Button acceptButton;
    [SerializeField] private Button declineButton;

    [SerializeField] private StorageTypeOptionsPicker storageTypePicker;
    [SerializeField] private StorageAmountValuePicker storageAmountPicker;

    /// <summary>
    /// Source and destination set by SetRelatedStorages and read by every later step.
    /// </summary>
    FarmStorage fromStorage;
    FarmStorage toStorage;
    public void Start()
    {
        storageTypePicker.AddListener_OnShownOptionChanged(OnStorageTypeChanged);

        acceptButton.onClick.AddListener(() => { OnAcceptPressed(); });
        declineButton.onClick.AddListener(() => { OnDeclinePressed(); });
    }

    public void SetRelatedStorages(FarmStorage fromStorage, FarmStorage toStorage)
    {
        this.fromStorage = fromStorage;
        this.toStorage = toStorage;
    }

    public override void OnViewEnabled()
    {
        var fromFarmTypes = fromStorage.GetTypesInStorage();
        var toFarmTypes = toStorage.GetAllowedStorageTypes();

        // Keeps source types that the destination allows, in source order. For example, a source
        // holding Seeds and Food and a destination allowing Food and Fertilizer offer only Food.
        var types = fromFarmTypes.WhereSafeList(p => toFarmTypes.AnySafe(p2 => p2 == p));        
        storageTypePicker.Initialize(types);
        storageAmountPicker.Initialize(fromStorage, toStorage, storageTypePicker.ShownOption);
    }

    private Player PlayerInput
    {
        get
        {
            return TSInput.TSInputManager.Instance.GetPrimaryPlayer();
        }
    }

    FarmGroupsManager FarmGroupManager
    {
        get
        {
            return FarmGroupsManager.Instance;
        }
    }

    private void Update()
    {
        if (PlayerInput == null)
        {

            return;
        }

        if (PlayerInput.GetButtonDown("UISubmit"))
        {
            OnAcceptPressed();
        }
        else if (PlayerInput.GetButtonDown("UICancel"))
        {
            OnDeclinePressed();
        }
    }

    /// <summary>
    /// The amount picker is rebuilt for each type, since it takes both storages and the type as
    /// input.
    /// </summary>
    private void OnStorageTypeChanged(FarmStorageType storageType, int index)
    {
        storageAmountPicker.Initialize(fromStorage, toStorage, storageType);
    }

    private void OnDeclinePressed()
    {
        // Ignored while the navigation controller is mid-transition, so repeated input during a
        // pop does nothing.
        if (NavigationController.IsInTransition)
        {
            return;
        }
        NavigationController.PopViewController(true);
    }

    private void OnAcceptPressed()
    {
        if (NavigationController.IsInTransition)
        {
            return;
        }

        // Amount and type are read from the pickers at the moment of pressing.
        var amount = storageAmountPicker.CurrentValue;
        var storageType = storageTypePicker.ShownOption;

        fromStorage.TryRemoveStorageLiter(storageType, amount);
        toStorage.AddStorageLiter(storageType, amount);

        // For Food, Seeds, Fertilizer and Pesticide, the same amount is also subtracted from the
        // player farm group's supplies data. That data is read, changed and written back as a
        // whole; other types change only the two storages.
        switch (storageType)
        {
            case FarmStorageType.Food:
                var food = FarmGroupManager.GetPlayerFarmGroup().GetSuppliesData();
                food.animalFood -= amount;
                FarmGroupManager.GetPlayerFarmGroup().SetSuppliesData(food);
                break;
            case FarmStorageType.Seeds:
                var seeds = FarmGroupManager.GetPlayerFarmGroup().GetSuppliesData();
                seeds.seeds -= amount;
                FarmGroupManager.GetPlayerFarmGroup().SetSuppliesData(seeds);
                break;
            case FarmStorageType.Fertilizer:
                var fertilizer = FarmGroupManager.GetPlayerFarmGroup().GetSuppliesData();
                fertilizer.fertilizer -= amount;
                FarmGroupManager.GetPlayerFarmGroup().SetSuppliesData(fertilizer);
                break;
            case FarmStorageType.Pesticide:
                var pesticide = FarmGroupManager.GetPlayerFarmGroup().GetSuppliesData();
                pesticide.pesticides -= amount;
                FarmGroupManager.GetPlayerFarmGroup().SetSuppliesData(pesticide);
                break;
            default:
                break;
        }

        NavigationController.PopViewController(true);
    }

}
