/*
 * Creates, tracks and saves the game's vehicles and attachments. Awake registers the singleton,
 * tells the optional scene initializer to wait, and hooks the save handler. Start waits for
 * TimeManager, subscribes the hourly cost charge and loads the save, whose callback respawns each
 * stored entry, and only then releases the initializer. Every creation path ends in SpawnVehicle
 * or SpawnAttachment, which instantiate a cached or Resources-loaded prefab under this manager and
 * append it to the vehicles or attachments list. Those two lists feed saving, hourly charging,
 * GUID lookups and the overview cells, and each save rebuilds the stored data from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the vehicles and attachments the game made (the player's, bought or rented, and those a
/// job or the console spawned), parented under this manager and saved as EquipmentData. Prefabs
/// load from Resources by the sheet's prefab name. Owned equipment costs maintenance every game
/// hour, rented equipment its rent.
/// </summary>
public class EquipmentManager : SingleSceneSingleton<EquipmentManager>
{
    /// <summary>
    /// Optional; when set, the scene waits on this manager's name from Awake until the end of
    /// Start, after the saved equipment has been spawned.
    /// </summary>
    [SerializeField] private SceneInitializer sceneInitializer;
    /// <summary>
    /// Cache of prefabs already loaded from Resources, searched by identifier before another load
    /// is tried; the lookups skip null entries.
    /// </summary>
    [HideInInspector] public List<PlayerVehicle> loadedVehiclePrefabs = new List<PlayerVehicle>();
    [HideInInspector] public List<VehicleAttachment> loadedAttachmentPrefabs = new List<VehicleAttachment>();
    /// <summary>
    /// The live instances: every spawn appends here and DestroyEquipment removes, so only what is
    /// in these lists is saved, charged for or found by GUID.
    /// </summary>
    [HideInInspector] public List<PlayerVehicle> vehicles = new List<PlayerVehicle>();
    [HideInInspector] public List<VehicleAttachment> attachments = new List<VehicleAttachment>();

    /// <summary>
    /// Its Data holds the saved vehicle and attachment lists, read once on load and replaced before
    /// each save.
    /// </summary>
    private JSONSaveGameDataHandler<EquipmentData> dataHandler;

    protected override void Awake()
    {
        SetInstance(this);

        if (sceneInitializer != null)
        {
            // Registered in Awake so the wait exists before any Start runs; it is matched by
            // Complete at the end of Start.
            sceneInitializer.WaitForCompletion(name);
        }

        dataHandler = new JSONSaveGameDataHandler<EquipmentData>(SaveGameDataTypes.EquipmentData, "EquipmentData");
        // Both callbacks are attached here, before Start calls AddDataHandler, so the load
        // callback is in place when loading begins.
        dataHandler.OnDataLoaded += OnDataLoaded;
        dataHandler.OnWillSaveData += OnWillSaveData;
    }

    private IEnumerator Start()
    {
        // New equipment is dated by the game clock.
        yield return SingleSceneSingleton<TimeManager>.WaitForLoaded();
        // The event passes an hour count, and PayRunningCosts multiplies every cost by it.
        SingleSceneSingleton<TimeManager>.Instance.OnGameHourEvent += PayRunningCosts;

        // Registering the handler starts the load; OnDataLoaded spawns the saved equipment, and
        // waiting here keeps Complete from running before that.
        dataHandler.AddDataHandler();
        yield return dataHandler.WaitDataIsLoaded();

        if (sceneInitializer != null)
        {
            sceneInitializer.Complete(name);
        }
    }

    protected override void OnDestroy()
    {
        dataHandler.RemoveDataHandler();
        // TimeManager may already be gone during teardown, so it is checked before unsubscribing.
        if (SingleSceneSingleton<TimeManager>.Exists)
        {
            SingleSceneSingleton<TimeManager>.Instance.OnGameHourEvent -= PayRunningCosts;
        }
        base.OnDestroy();
    }

    private void OnDataLoaded()
    {
        // Entries whose prefab cannot be found are dropped, and not written back on the next save.
        foreach (PlayerVehicleData data in dataHandler.Data.vehicles)
        {
            // SpawnVehicle gives null for an unknown prefab, and that entry is skipped without any
            // other effect.
            SpawnVehicle(data);
        }
        foreach (PlayerAttachmentData data in dataHandler.Data.attachments)
        {
            // Passing the saved data makes SpawnAttachment call SetupData with it and restore the
            // body transforms, instead of CreateAttachment building new data.
            SpawnAttachment(data.attachmentIdentifier, data.GetLastLocation(), data.GetLastRotation(), data);
        }
    }

    private void OnWillSaveData()
    {
        // The list is replaced instead of edited, so equipment that was destroyed since the last
        // save drops out of it.
        dataHandler.Data.vehicles = new List<PlayerVehicleData>();
        foreach (PlayerVehicle vehicle in vehicles)
        {
            // The vehicle's body moves, not its root; it comes back with the root where the body was.
            vehicle.PlayerVehicleData.SetLastLocation(vehicle.vehicleRB.transform.position);
            vehicle.PlayerVehicleData.SetLastRotation(vehicle.vehicleRB.transform.rotation);
            dataHandler.Data.vehicles.Add(vehicle.PlayerVehicleData);
        }

        dataHandler.Data.attachments = new List<PlayerAttachmentData>();
        foreach (VehicleAttachment attachment in attachments)
        {
            // The root position plus each rigid body's local transform, in Rigidbodies order;
            // SpawnAttachment reapplies them by the same index.
            attachment.playerAttachmentData.SetLastLocation(attachment.transform.position);
            attachment.playerAttachmentData.SetLastRotation(attachment.transform.rotation);
            attachment.playerAttachmentData.SetRigidBodyTransforms(attachment.Rigidbodies);
            dataHandler.Data.attachments.Add(attachment.playerAttachmentData);
        }
    }

    /// <summary>
    /// Each game hour: rent for rented equipment, maintenance for owned equipment.
    /// </summary>
    private void PayRunningCosts(int hours)
    {
        // Without an economy manager nothing is charged for that hour, and the charge is not
        // carried over.
        if (!SingleSceneSingleton<PlayerEconomyManager>.Exists)
        {
            return;
        }

        PlayerEconomyManager economy = SingleSceneSingleton<PlayerEconomyManager>.Instance;
        foreach (PlayerVehicle vehicle in GetPlayerOwnedVehicles())
        {
            if (vehicle.PlayerVehicleData.isRented)
                economy.PerformPurchase(DataSheet.VehicleModel.GetRentalCostById(vehicle.typeIdentifier) * hours, PlayerTransactionType.EquipmentRent, true);
            else
                economy.PerformPurchase(DataSheet.VehicleModel.GetMaintenanceCost(vehicle.typeIdentifier, vehicle.lifeTime * 24f) * hours, PlayerTransactionType.EquipmentMaintenance, true);
        }
        foreach (VehicleAttachment attachment in GetPlayerOwnedAttachments())
        {
            if (attachment.playerAttachmentData.isRented)
                economy.PerformPurchase(DataSheet.AttachmentModel.GetRentalCostById(attachment.AttachmentIdentifier) * hours, PlayerTransactionType.EquipmentRent, true);
            else
                economy.PerformPurchase(DataSheet.AttachmentModel.GetMaintenanceCost(attachment.AttachmentIdentifier, attachment.lifeTime * 24f) * hours, PlayerTransactionType.EquipmentMaintenance, true);
        }
    }

    //-------------------------------------------------------------------------------------Create

    public PlayerVehicle CreateVehicle(string identifier, Transform spawnLocation, bool playerOwned, bool rented, bool frontloader, bool purchased)
    {
        return CreateVehicle(identifier, spawnLocation.position, spawnLocation.rotation, playerOwned, rented, frontloader, purchased);
    }

    /// <summary>
    /// A new vehicle with a full tank; purchased ones (shop) count for the equipment achievements.
    /// Null when the identifier has no prefab.
    /// </summary>
    public PlayerVehicle CreateVehicle(string identifier, Vector3 position, Quaternion rotation, bool playerOwned, bool rented, bool frontloader, bool purchased)
    {
        // Checked first so no data is built for an identifier without a prefab; the sheet row is
        // read just below for the tank size.
        if (!CheckIfVehicleIdCanBeSpawned(identifier))
        {
            return null;
        }

        // A fresh GUID keys the vehicle for lookups, hiding and saving; the given position and
        // rotation are stored as its last location, which SpawnVehicle instantiates at.
        PlayerVehicleData data = new PlayerVehicleData(Guid.NewGuid().ToString(), identifier, playerOwned, rented, frontloader, null,
            DataSheet.VehicleModel.GetById(identifier).fuelTankSize, 0, 0, 0, SingleSceneSingleton<TimeManager>.Instance.DateTime, position, rotation, new FarmStorage());
        PlayerVehicle vehicle = SpawnVehicle(data);
        // RentVehicle passes false, so only shop purchases trigger the achievement check.
        if (purchased)
        {
            CheckEquipmentAchievements();
        }
        return vehicle;
    }

    public VehicleAttachment CreateAttachment(string identifier, Transform spawnLocation, bool playerOwned, bool rented, bool purchased, PlayerAttachmentData data = null)
    {
        return CreateAttachment(identifier, spawnLocation.position, spawnLocation.rotation, playerOwned, rented, purchased, data);
    }

    /// <summary>
    /// A new attachment, or one from given save data. Null when the identifier has no prefab.
    /// </summary>
    public VehicleAttachment CreateAttachment(string identifier, Vector3 position, Quaternion rotation, bool playerOwned, bool rented, bool purchased, PlayerAttachmentData data = null)
    {
        // With data null, SpawnAttachment places the object but restores no bodies and does not
        // call SetupData.
        VehicleAttachment attachment = SpawnAttachment(identifier, position, rotation, data);
        if (attachment != null && data == null)
        {
            // Built after instantiation because it records the new object's Rigidbodies; SetupData
            // then applies it. Given data was already applied inside SpawnAttachment.
            attachment.playerAttachmentData = new PlayerAttachmentData(Guid.NewGuid().ToString(), identifier, playerOwned, rented, null, false,
                SingleSceneSingleton<TimeManager>.Instance.DateTime, position, rotation, attachment.Rigidbodies);
            attachment.SetupData();
        }
        if (attachment != null && purchased)
        {
            CheckEquipmentAchievements();
        }
        return attachment;
    }

    /// <summary>
    /// Rents for one game hour paid now (then hourly); null when the player cannot pay it.
    /// </summary>
    public PlayerVehicle RentVehicle(string identifier, Transform spawnLocation, bool frontloader)
    {
        // The first hour is charged here, before spawning; later hours come from PayRunningCosts
        // since the vehicle is created as owned and rented.
        int rent = DataSheet.VehicleModel.GetRentalCostById(identifier);
        if (!PlayerEconomy.CanPurchaseForPrice(rent))
        {
            return null;
        }
        PlayerEconomy.PerformPurchase(rent, PlayerTransactionType.EquipmentRent);
        return CreateVehicle(identifier, spawnLocation, true, true, frontloader, false);
    }

    public VehicleAttachment RentAttachment(string identifier, Transform spawnLocation)
    {
        int rent = DataSheet.AttachmentModel.GetRentalCostById(identifier);
        if (!PlayerEconomy.CanPurchaseForPrice(rent))
        {
            return null;
        }
        // Same order as RentVehicle: the player pays, then the attachment is created as owned and
        // rented, with no achievement check.
        PlayerEconomy.PerformPurchase(rent, PlayerTransactionType.EquipmentRent);
        return CreateAttachment(identifier, spawnLocation, true, true, false);
    }

    private PlayerVehicle SpawnVehicle(PlayerVehicleData data)
    {
        PlayerVehicle prefab = GetVehiclePrefabById(data.typeIdentifier);
        if (prefab == null)
        {
            return null;
        }

        // The saved last location is used for both new and loaded vehicles.
        PlayerVehicle vehicle = Instantiate(prefab, data.GetLastLocation(), data.GetLastRotation());
        // Parented under this manager so all equipment sits under one object.
        vehicle.transform.SetParent(transform);
        // Set before the front loader step, since SetFrontLoader reads vehicle.PlayerVehicleData.
        vehicle.SetPlayerVehicleData(data);
        vehicles.Add(vehicle);
        if (data.hasFrontLoader)
        {
            // Remounts a saved front loader; SetFrontLoader keeps the existing frontloaderData, so
            // its saved state carries over.
            SetFrontLoader(vehicle, true);
        }
        return vehicle;
    }

    private VehicleAttachment SpawnAttachment(string identifier, Vector3 position, Quaternion rotation, PlayerAttachmentData data)
    {
        VehicleAttachment prefab = GetAttachmentPrefabById(identifier);
        if (prefab == null)
        {
            return null;
        }

        VehicleAttachment attachment = Instantiate(prefab, position, rotation);
        attachment.transform.SetParent(transform);
        if (data != null)
        {
            attachment.playerAttachmentData = data;
            attachment.SetupData();
            // Its bodies go back to where they were under the root.
            Vector3[] locations = data.GetRigidBodyLocations();
            Quaternion[] rotations = data.GetRigidBodyRotations();
            // Only the overlap is restored: 3 saved bodies on a prefab with 2 restores 2, and the
            // extra saved values are ignored.
            for (int i = 0; i < Mathf.Min(locations.Length, attachment.Rigidbodies.Length); i++)
            {
                attachment.Rigidbodies[i].transform.localPosition = locations[i];
                attachment.Rigidbodies[i].transform.localRotation = rotations[i];
            }
        }
        attachments.Add(attachment);
        return attachment;
    }

    private void CheckEquipmentAchievements()
    {
        if (SingleSceneSingleton<ZENTAVIOAchievementsManager>.Exists)
        {
            SingleSceneSingleton<ZENTAVIOAchievementsManager>.Instance.CheckEquipmentAchievements();
        }
    }

    //-------------------------------------------------------------------------------------Sell, destroy, hide

    /// <summary>
    /// Pays the trade-in value (nothing for rented equipment, which goes back) and removes it;
    /// refused while a worker uses it.
    /// </summary>
    public bool SellEquipment(PlayerVehicle vehicle)
    {
        // While a worker uses it, nothing is paid and the vehicle stays.
        if (vehicle.PlayerVehicleData.isInUseByWorker)
        {
            return false;
        }
        // For rented equipment the price is 0, so AddMoney is still called, with nothing added.
        PlayerEconomy.AddMoney(GetEquipmentSellPrice(vehicle), PlayerTransactionType.SoldEquipment);
        DestroyEquipment(vehicle);
        return true;
    }

    public bool SellEquipment(VehicleAttachment attachment)
    {
        if (attachment.playerAttachmentData.isInUseByWorker)
        {
            return false;
        }
        PlayerEconomy.AddMoney(GetEquipmentSellPrice(attachment), PlayerTransactionType.SoldEquipment);
        DestroyEquipment(attachment);
        return true;
    }

    /// <summary>
    /// The sheet price times the depreciation for the hours owned; 0 for rented equipment.
    /// </summary>
    public int GetEquipmentSellPrice(PlayerVehicle vehicle)
    {
        if (vehicle.PlayerVehicleData.isRented)
        {
            return 0;
        }
        // The age goes in as lifeTime times 24 hours, as in the maintenance charge.
        return DataSheet.VehicleModel.GetSellPrice(vehicle.typeIdentifier, vehicle.lifeTime * 24f);
    }

    public int GetEquipmentSellPrice(VehicleAttachment attachment)
    {
        if (attachment.playerAttachmentData.isRented)
        {
            return 0;
        }
        return DataSheet.AttachmentModel.GetSellPrice(attachment.AttachmentIdentifier, attachment.lifeTime * 24f);
    }

    public void DestroyEquipment(PlayerVehicle vehicle)
    {
        // Taken out of the list first, so it is no longer saved, charged for or found by GUID;
        // Unity's Destroy removes the object at the end of the frame.
        vehicles.Remove(vehicle);
        Destroy(vehicle.gameObject);
    }

    public void DestroyEquipment(VehicleAttachment attachment)
    {
        attachments.Remove(attachment);
        Destroy(attachment.gameObject);
    }

    /// <summary>
    /// Takes the equipment out of the world (a worker has it) until ShowEquipment.
    /// </summary>
    public void HideEquipment(string guid)
    {
        // A GUID can match a vehicle or an attachment; vehicles are searched first.
        GameObject equipment = GetEquipmentObjectByGuid(guid);
        if (equipment != null)
        {
            // Deactivated only: it stays in its list, so it is still saved and, if owned, still
            // charged for while hidden.
            equipment.SetActive(false);
        }
    }

    /// <summary>
    /// Brings hidden equipment back at a free spawn point of the farm, or where it was.
    /// </summary>
    public void ShowEquipment(string guid, string farmIdentifier)
    {
        GameObject equipment = GetEquipmentObjectByGuid(guid);
        if (equipment == null)
        {
            return;
        }

        // Reactivated before the farm lookup, so with no FarmGroupsManager or no matching farm it
        // stays where it was hidden.
        equipment.SetActive(true);
        FarmGroup farmGroup = SingleSceneSingleton<FarmGroupsManager>.Exists ? SingleSceneSingleton<FarmGroupsManager>.Instance.GetFarmGroup(farmIdentifier) : null;
        if (farmGroup == null)
        {
            return;
        }

        PlayerVehicle vehicle = GetVehicleByGuid(guid);
        if (vehicle != null && farmGroup.vehicleSpawnPointsHolder != null)
        {
            // The reset coroutines run on this manager; each one only starts if the farm has the
            // matching spawn point holder.
            StartCoroutine(farmGroup.vehicleSpawnPointsHolder.ResetVehicleToSpawnPoint(vehicle));
        }
        VehicleAttachment attachment = GetAttachmentByGuid(guid);
        if (attachment != null && farmGroup.attachmentsSpawnPointsHolder != null)
        {
            StartCoroutine(farmGroup.attachmentsSpawnPointsHolder.ResetAttachmentToSpawnPoint(attachment));
        }
    }

    /// <summary>
    /// Mounts or removes the vehicle's front loader; only models that can have one get it.
    /// </summary>
    public void SetFrontLoader(PlayerVehicle vehicle, bool attach)
    {
        PlayerVehicleData data = vehicle.PlayerVehicleData;
        // Attaching does nothing if a loader is already mounted, the model cannot have one, or no
        // loader prefab is set.
        if (attach && vehicle.frontLoaderController == null && vehicle.SheetData.canHaveFrontloader && vehicle.frontLoaderPrefab != null)
        {
            // Parented under the pivot, or the vehicle root without one; with false the prefab
            // keeps its local transform relative to that parent.
            FrontLoaderController frontLoader = Instantiate(vehicle.frontLoaderPrefab, vehicle.frontLoaderPivot != null ? vehicle.frontLoaderPivot : vehicle.transform, false);
            data.hasFrontLoader = true;
            // Existing data is reused, as after loading a save, and the controller shares this
            // same object, so its changes are what gets saved.
            data.frontloaderData = data.frontloaderData ?? new FrontLoaderData();
            frontLoader.frontLoaderData = data.frontloaderData;
            vehicle.frontAttachmentController.AddFrontLoaderHitch(frontLoader.Hitch);
            vehicle.frontLoaderController = frontLoader;
        }
        else if (!attach && vehicle.frontLoaderController != null)
        {
            // The hitch is unregistered before the loader object is destroyed.
            vehicle.frontAttachmentController.RemoveFrontLoaderHitch(vehicle.frontLoaderController.Hitch);
            Destroy(vehicle.frontLoaderController.gameObject);
            vehicle.frontLoaderController = null;
            // The flag and data are cleared so the removal is saved as well.
            data.hasFrontLoader = false;
            data.frontloaderData = null;
        }
    }

    //-------------------------------------------------------------------------------------Getters

    public WaitUntil WaitDataIsLoaded()
    {
        // Callers can yield on this until the saved equipment has been spawned.
        return dataHandler.WaitDataIsLoaded();
    }

    public List<PlayerVehicle> GetPlayerOwnedVehicles()
    {
        // FindAll returns a new list, so it can be iterated while the source list changes.
        return vehicles.FindAll(i => i.PlayerVehicleData.isPlayerOwned);
    }

    public List<VehicleAttachment> GetPlayerOwnedAttachments()
    {
        return attachments.FindAll(i => i.playerAttachmentData.isPlayerOwned);
    }

    public PlayerVehicle GetVehicleByGuid(string guid)
    {
        // The first match, or null when no live equipment has that GUID.
        return vehicles.Find(i => i.GetGUID() == guid);
    }

    public VehicleAttachment GetAttachmentByGuid(string guid)
    {
        return attachments.Find(i => i.GetGUID() == guid);
    }

    private GameObject GetEquipmentObjectByGuid(string guid)
    {
        PlayerVehicle vehicle = GetVehicleByGuid(guid);
        if (vehicle != null)
        {
            return vehicle.gameObject;
        }
        VehicleAttachment attachment = GetAttachmentByGuid(guid);
        return attachment != null ? attachment.gameObject : null;
    }

    /// <summary>
    /// One cell per owned vehicle, then per owned attachment; equipmentIndex points into
    /// vehicles or attachments.
    /// </summary>
    public List<VehicleOverviewViewCellData> GetCellData()
    {
        List<VehicleOverviewViewCellData> cells = new List<VehicleOverviewViewCellData>();
        // equipmentIndex is the position in the full list, skipped unowned entries included: with
        // vehicles [job vehicle, owned vehicle] the single cell gets index 1. Attachment cells
        // index the attachments list, so type tells which list to use.
        for (int i = 0; i < vehicles.Count; i++)
        {
            PlayerVehicle vehicle = vehicles[i];
            if (!vehicle.PlayerVehicleData.isPlayerOwned)
            {
                continue;
            }
            cells.Add(new VehicleOverviewViewCellData
            {
                equipmentIndex = i,
                type = EquipmentType.Vehicle,
                lifeTime = vehicle.lifeTime,
                maintenance = DataSheet.VehicleModel.GetMaintenanceCost(vehicle.typeIdentifier, vehicle.lifeTime * 24f),
                rentalPrice = DataSheet.VehicleModel.GetRentalCostById(vehicle.typeIdentifier),
                tradeIn = GetEquipmentSellPrice(vehicle),
                color = vehicle.GetPaintColor(),
                identifier = vehicle.typeIdentifier,
                name = vehicle.SheetData.nameKey,
            });
        }
        for (int i = 0; i < attachments.Count; i++)
        {
            VehicleAttachment attachment = attachments[i];
            if (!attachment.playerAttachmentData.isPlayerOwned)
            {
                continue;
            }
            cells.Add(new VehicleOverviewViewCellData
            {
                equipmentIndex = i,
                type = EquipmentType.Attachment,
                lifeTime = attachment.lifeTime,
                maintenance = DataSheet.AttachmentModel.GetMaintenanceCost(attachment.AttachmentIdentifier, attachment.lifeTime * 24f),
                rentalPrice = DataSheet.AttachmentModel.GetRentalCostById(attachment.AttachmentIdentifier),
                tradeIn = GetEquipmentSellPrice(attachment),
                color = attachment.GetPaintColor(),
                identifier = attachment.AttachmentIdentifier,
                name = attachment.sheetData.nameKey,
            });
        }
        return cells;
    }

    //-------------------------------------------------------------------------------------Prefabs

    public bool CheckIfVehicleIdCanBeSpawned(string identifier)
    {
        return GetVehiclePrefabById(identifier) != null;
    }

    public bool CheckIfAttachmentIdCanBeSpawned(string identifier)
    {
        return GetAttachmentPrefabById(identifier) != null;
    }

    /// <summary>
    /// A prefab loads once from Resources/VehiclePrefabs/{prefabName}.
    /// </summary>
    private PlayerVehicle GetVehiclePrefabById(string identifier)
    {
        // The cache is matched by the prefab's own typeIdentifier, while the load path uses the
        // sheet's prefab name.
        PlayerVehicle prefab = loadedVehiclePrefabs.Find(i => i != null && i.typeIdentifier == identifier);
        string prefabName = DataSheet.VehicleModel.GetPrefabNameById(identifier);
        // An identifier with no sheet prefab name gives null without trying a load.
        if (prefab == null && !string.IsNullOrEmpty(prefabName))
        {
            prefab = Resources.Load<PlayerVehicle>("VehiclePrefabs/" + prefabName);
            // A failed load is not cached, so the next call tries Resources again.
            if (prefab != null)
            {
                loadedVehiclePrefabs.Add(prefab);
            }
        }
        return prefab;
    }

    /// <summary>
    /// A prefab loads once from Resources/AttachmentPrefabs/{prefabName}.
    /// </summary>
    private VehicleAttachment GetAttachmentPrefabById(string identifier)
    {
        // Same scheme as the vehicle lookup, matched by AttachmentIdentifier under
        // AttachmentPrefabs.
        VehicleAttachment prefab = loadedAttachmentPrefabs.Find(i => i != null && i.AttachmentIdentifier == identifier);
        string prefabName = DataSheet.AttachmentModel.GetPrefabNameById(identifier);
        if (prefab == null && !string.IsNullOrEmpty(prefabName))
        {
            prefab = Resources.Load<VehicleAttachment>("AttachmentPrefabs/" + prefabName);
            if (prefab != null)
            {
                loadedAttachmentPrefabs.Add(prefab);
            }
        }
        return prefab;
    }

    /// <summary>
    /// The rent and sell paths read this directly, while PayRunningCosts checks Exists first.
    /// </summary>
    private PlayerEconomyManager PlayerEconomy => SingleSceneSingleton<PlayerEconomyManager>.Instance;
}
