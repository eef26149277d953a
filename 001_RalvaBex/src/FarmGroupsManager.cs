using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The farms of the scene and their saved data. A new game gives each farm the starting owner of
/// its sheet row; the player's farm is the one owned by "Player_1".
/// </summary>
public class FarmGroupsManager : SingleSceneSingleton<FarmGroupsManager>
{
    public const string playerOwnerId = "Player_1";

    [SerializeField]
    private SceneInitializer sceneInitializer = default;

    public List<FarmGroup> farmGroups = new List<FarmGroup>();

    private JSONSaveGameDataHandler<FarmGroupsData> dataHandler;

    protected override void Awake()
    {
        SetInstance(this);
        sceneInitializer.WaitForCompletion(name);
        dataHandler = new JSONSaveGameDataHandler<FarmGroupsData>(SaveGameDataTypes.FarmGroupData, "FarmGroupsData");
        dataHandler.OnDefaultDataLoaded += SetupFarmGroups;
        dataHandler.OnDataLoaded += SetupFarmGroups;
    }

    protected override void OnDestroy()
    {
        dataHandler.RemoveDataHandler();
        base.OnDestroy();
    }

    private IEnumerator Start()
    {
        dataHandler.AddDataHandler();
        yield return dataHandler.WaitDataIsLoaded();
        sceneInitializer.Complete(name);
    }

    /// <summary>
    /// Hands each farm its saved data, or new data with the sheet's starting owner.
    /// </summary>
    private void SetupFarmGroups()
    {
        List<FarmGroupData> saved = dataHandler.Data.farmGroups;
        foreach (FarmGroup farmGroup in farmGroups)
        {
            FarmGroupData data = saved.Find(d => d.identifier == farmGroup.farmIdentifier);
            if (data == null)
            {
                data = new FarmGroupData();
                data.identifier = farmGroup.farmIdentifier;
                data.ownerId = DataSheet.FarmsModel.GetById(farmGroup.farmIdentifier).startingOwner;
                saved.Add(data);
            }
            farmGroup.SetFarmGroupData(data);
        }
    }

    public FarmGroup GetFarmGroup(string farmIdentifier)
    {
        return farmGroups.Find(f => f.farmIdentifier == farmIdentifier);
    }

    public FarmGroup GetPlayerFarmGroup()
    {
        return farmGroups.Find(f => f.OwnerId == playerOwnerId);
    }

    public bool DoesPlayerOwnAFarm()
    {
        return GetPlayerFarmGroup() != null;
    }

    public void SetFarmGroupOwner(string farmIdentifier, string ownerId)
    {
        dataHandler.Data.farmGroups.Find(d => d.identifier == farmIdentifier).ownerId = ownerId;
    }
}
