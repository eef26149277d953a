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

	#region Lifetime
	protected override void Awake()
	{
		SetInstance(this);
		this.sceneInitializer.WaitForCompletion(name);
		this.dataHandler = new JSONSaveGameDataHandler<FarmGroupsData>(SaveGameDataTypes.FarmGroupData, "FarmGroupsData");
		this.dataHandler.OnDefaultDataLoaded += SetupFarmGroups;
		this.dataHandler.OnDataLoaded += SetupFarmGroups;
	}

	protected override void OnDestroy()
	{
		this.dataHandler.RemoveDataHandler();
		base.OnDestroy();
	}

	private IEnumerator Start()
	{
		this.dataHandler.AddDataHandler();
		yield return this.dataHandler.WaitDataIsLoaded();
		this.sceneInitializer.Complete(name);
	}
	#endregion

	#region Datahandling
	/// <summary>
	/// Hands each farm its saved data, or new data with the sheet's starting owner.
	/// </summary>
	private void SetupFarmGroups()
	{
		List<FarmGroupData> saved = this.dataHandler.Data.farmGroups;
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
	#endregion

	#region Global access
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
		this.dataHandler.Data.farmGroups.Find(d => d.identifier == farmIdentifier).ownerId = ownerId;
	}
	#endregion
}
