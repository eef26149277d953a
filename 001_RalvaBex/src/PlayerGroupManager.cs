/*
 * Start first finds or spawns the player group, then waits until the play settings hold difficulty
 * data, and only then registers the save data handler and waits for its load, which ends the
 * manager's step of scene initialization. The load callbacks push saved or default data into the
 * group, and the save callback copies the group's pose and current vehicle back. PlayerGroup is a
 * static reference other classes read and is cleared when this manager is destroyed.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Finds the level's player group (or spawns it from its prefab at the spawn point) and hands it
/// the saved player data: position, stamina, jerrycan fuel and the vehicle the player sat in.
/// </summary>
public class PlayerGroupManager : SingleSceneSingleton<PlayerGroupManager>
{
    [SerializeField] private SceneInitializer sceneInitializer;
    [SerializeField] private PlayerGroup playerGroupPrefab;
    [SerializeField] private Transform playerSpawnPoint;
    [SerializeField] private float jerrycanSize = 20f;

    public static PlayerGroup PlayerGroup { get; private set; }

    private JSONSaveGameDataHandler<PlayerData> dataHandler;

    protected override void Awake()
    {
        SetInstance(this);

        if (sceneInitializer != null)
        {
            // The scene initializer waits on this name until Start calls Complete with it after
            // the data has loaded.
            sceneInitializer.WaitForCompletion(name);
        }

        dataHandler = new JSONSaveGameDataHandler<PlayerData>(SaveGameDataTypes.PlayerData, "PlayerData");
        dataHandler.OnDefaultDataLoaded += OnDefaultDataLoaded;
        dataHandler.OnDataLoaded += OnDataLoaded;
        dataHandler.OnWillSaveData += OnWillSaveData;
    }

    private IEnumerator Start()
    {
        // The group must be set before the data handler is added, since SetPlayerData does nothing
        // while PlayerGroup is null.
        PlayerGroup = FindObjectOfType<PlayerGroup>();
        if (PlayerGroup == null && playerGroupPrefab != null)
        {
            PlayerGroup = Instantiate(playerGroupPrefab, GetPlayerSpawnPoint(), Quaternion.identity);
        }

        yield return PlaySettingsManager.WaitForLoaded();
        // OnDefaultDataLoaded reads CurrentDifficultyData, so the handler is added only after this
        // wait.
        while (PlaySettingsManager.CurrentDifficultyData == null)
        {
            yield return null;
        }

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
        // The static reference is cleared so later readers get null rather than the group of a
        // scene that is gone.
        PlayerGroup = null;
        base.OnDestroy();
    }

    private void OnDefaultDataLoaded()
    {
        PlayerData data = dataHandler.Data;
        // A new game starts with stamina at the difficulty's depletion time.
        data.currentStaminaAmount = PlaySettingsManager.CurrentDifficultyData.staminaDepletionTime;
        data.fuelCanisterSize = jerrycanSize;
        data.lastLocation = GetPlayerSpawnPoint();
        data.lastRotation = Quaternion.identity;
        SetPlayerData(data);
    }

    private void OnDataLoaded()
    {
        SetPlayerData(dataHandler.Data);
    }

    private void SetPlayerData(PlayerData data)
    {
        if (PlayerGroup == null)
        {
            return;
        }

        PlayerGroup.SetPlayerData(data);
        PlayerGroup.playerMovement.transform.position = data.lastLocation;
        PlayerGroup.playerMovement.transform.rotation = data.lastRotation;

        // A null or empty guid means the player was on foot when saved.
        if (!string.IsNullOrEmpty(data.vehicleGUID))
        {
            StartCoroutine(EnterSavedVehicle(data.vehicleGUID));
        }
    }

    /// <summary>
    /// The saved vehicle is looked up by guid once the equipment has loaded.
    /// </summary>
    private IEnumerator EnterSavedVehicle(string guid)
    {
        yield return SingleSceneSingleton<EquipmentManager>.WaitForLoaded();
        // Both the manager and its data must be loaded before the guid lookup can find the
        // vehicle; a guid with no matching vehicle leaves the player on foot.
        yield return SingleSceneSingleton<EquipmentManager>.Instance.WaitDataIsLoaded();
        PlayerVehicle vehicle = SingleSceneSingleton<EquipmentManager>.Instance.GetVehicleByGuid(guid);
        if (vehicle != null)
        {
            PlayerGroup.EnterVehicle(vehicle);
        }
    }

    private void OnWillSaveData()
    {
        if (PlayerGroup == null)
        {
            return;
        }

        PlayerData data = dataHandler.Data;
        // On foot the stored place is the player's; in a vehicle the vehicle keeps its own place
        // and the player gets back into it on load.
        data.lastLocation = PlayerGroup.playerMovement.transform.position;
        data.lastRotation = PlayerGroup.playerMovement.transform.rotation;
        // Null on foot, which the load path reads as no vehicle to enter.
        data.vehicleGUID = PlayerGroup.IsPlayerInVehicle ? PlayerGroup.vehicle.GetGUID() : null;
    }

    public Vector3 GetPlayerSpawnPoint()
    {
        // Without a spawn point the manager's own position is used.
        return (playerSpawnPoint != null ? playerSpawnPoint : transform).position;
    }

    private PlaySettingsManager PlaySettingsManager => SingleSceneSingleton<PlaySettingsManager>.Instance;
}
