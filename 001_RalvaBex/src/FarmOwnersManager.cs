/*
 * Keeps the live list of farm owners (the player plus non-player owners) built from saved game
 * data, and runs the debug commands that change their reputation. Awake registers with the scene
 * initializer, creates the JSON save handler and subscribes to its two load callbacks. Start waits
 * for PSI.Instance, attaches the handler and waits for the load, and only then reports completion
 * to the initializer. A fresh game goes through OnDefaultDataLoaded, which seeds both the save
 * data and the live list. A loaded game goes through OnDataLoaded, which rebuilds the live list
 * from the saved entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Opencoding.CommandHandlerSystem;
using FENRIREX;
using ZENTAVIO;
using UnityEngine;

public class FarmOwnersManager : SingleSceneSingleton<FarmOwnersManager>
{
	public const string mainPlayerOwnerId = "Player_1";

	[SerializeField]
	private SceneInitializer sceneInitializer = default;

	DataFarmOwnersModel dataSheets;
	JSONSaveGameDataHandler<FarmOwnersData> dataHandler;
	List<FarmOwner> owners = new List<FarmOwner>();

	#region Lifetime

	protected override void Awake()
	{
		SetInstance(this);

		// This registration is paired with the Complete call at the end of Start, so the scene
		// initializer keeps waiting until the owners data has loaded.
		this.sceneInitializer.WaitForCompletion(base.name);
		this.dataSheets = DataSheet.FarmOwnersModel;
		this.dataHandler = new JSONSaveGameDataHandler<FarmOwnersData>(SaveGameDataTypes.FarmOwners, "FarmOwners");
		this.dataHandler.OnDefaultDataLoaded += OnDefaultDataLoaded;
		this.dataHandler.OnDataLoaded += OnDataLoaded;
		CommandHandlers.RegisterCommandHandlers(typeof(FarmOwnersManager));
	}

	protected override void OnDestroy()
	{
		// Undoes the AddDataHandler call made in Start and the command registration made in Awake.
		this.dataHandler.RemoveDataHandler();
		CommandHandlers.UnregisterCommandHandlers(typeof(FarmOwnersManager));

		base.OnDestroy();
	}

	IEnumerator Start()
	{
		// Both load callbacks read the player name through GetPlayerName, which returns an empty
		// string while PSI.Instance is null, so the handler is only attached once the instance
		// exists.
		while (PSI.Instance == null)
		{
			yield return null;
		}

		this.dataHandler.AddDataHandler();

		yield return this.dataHandler.WaitDataIsLoaded();
		this.sceneInitializer.Complete(name);
	}
	#endregion

	#region Global access
	/// <summary>
	/// Linear search that returns the first owner with a matching identifier, or null when none
	/// matches.
	/// </summary>
	public FarmOwner GetFarmOwner(string identifier)
	{
		for (int i = 0; i < owners.Count; i++)
		{
			if (owners[i].Identifier == identifier)
			{
				return owners[i];
			}
		}
		return null;
	}
    /// <summary>
    /// The result keeps the order of the live list and leaves out every entry flagged as the
    /// player.
    /// </summary>
    public List<string> GetAllNPCOwnerIdentifiers()
    {
        List<string> identifiers = new List<string>();
        
        for(int i = 0;i< owners.Count; i++)
        {
            if(!owners[i].IsPlayer)
            {
                identifiers.Add(owners[i].Identifier);
            }
        }

        return identifiers;
    }
    #endregion

    #region Datahandling
    /// <summary>
    /// The same FarmOwnerData object is both appended to the save data and passed to the FarmOwner,
    /// so the save data and the live list start from one shared entry per owner.
    /// </summary>
    private void OnDefaultDataLoaded()
	{
		owners.Clear();

		string playerName = this.GetPlayerName();

		var playerData = new FarmOwnerData();
		playerData.identifier = mainPlayerOwnerId;
		playerData.reputation = 0f;
		playerData.isPlayer = true;

		this.dataHandler.Data.farmers.Add(playerData);

		var playerOwner = new FarmOwner(playerName, playerData);

		owners.Add(playerOwner);

		// Adds one non-player owner per sheet row, starting from that row's startingReputation and
		// using its nameKey as the name.
		foreach (var sheet in dataSheets.data)
		{
			var farmData = new FarmOwnerData();
			farmData.identifier = sheet.identifier;
			farmData.reputation = sheet.startingReputation;
			farmData.isPlayer = false;

			this.dataHandler.Data.farmers.Add(farmData);
			var farmOwner = new FarmOwner(sheet.nameKey, farmData);

			owners.Add(farmOwner);
		}
	}

	/// <summary>
	/// Rebuilds the live list from saved data. A saved NPC identifier that is no longer in the
	/// sheet leaves sheet null, and that owner is then left out of the live list.
	/// </summary>
	private void OnDataLoaded()
	{
		owners.Clear();

		foreach (var owner in this.dataHandler.Data.farmers)
		{
			// The player's name comes from the player profile, while a non-player owner's name is
			// the sheet's nameKey.
			string name = null;
			if (owner.isPlayer)
			{
				name = GetPlayerName();
			}
			else
			{
				var sheet = dataSheets.GetById(owner.identifier);
				if (sheet == null)
				{
					continue;
				}
				name = sheet.nameKey;
			}

			var farmOwner = new FarmOwner(name, owner);
			owners.Add(farmOwner);
		}
	}
	#endregion

	#region HelperFunctions
	string GetPlayerName()
	{
		var playerInstance = PSI.Instance;
		if (playerInstance == null)
		{
			return string.Empty;
		}

		string mainPlayerId = playerInstance.PlayerProfile.GetMainPlayerIdentifier();
		return playerInstance.PlayerProfile.GetPlayerName(mainPlayerId);
	}
	#endregion
	#region Debug
	/// <summary>
	/// Debug console command that finds the owner by id and adds the parsed amount to its
	/// reputation, logging an error and changing nothing when either step fails.
	/// </summary>
	[CommandHandler(Name = "FarmOwner_ReputationAdd")]
	static void AddReputationCheat([Autocomplete(typeof(FarmOwnersManager), "FarmOwnerIdsAutoComplete")] string farmOwnerId,
									[Autocomplete(typeof(FarmOwnersManager), "AddReputationCheatAutoComplete")] string amountNormalized)
	{
		if (!FarmOwnersManager.Exists) {return;}
		FarmOwner farmOwner = FarmOwnersManager.Instance.GetFarmOwner(farmOwnerId);
		if (farmOwner == null)
		{
			Debug.LogError("AddReputationCheat failed to find farmer with id: " + farmOwnerId);
			return;
		}

		float amount = 0f;
		// Parsing with the invariant culture means "0.5" is read as one half whatever the device
		// locale is.
		if (!float.TryParse(amountNormalized, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out amount))
		{
			Debug.LogError("AddReputationCheat failed to parse amount to float: " + amountNormalized);
			return;
		}
		farmOwner.Reputation += amount;
	}

	#region AutoCompletes
	/// <summary>
	/// Lists every owner identifier, including the player's, and returns an empty array when no
	/// manager exists.
	/// </summary>
	public static IEnumerable<string> FarmOwnerIdsAutoComplete()
	{
		if (FarmOwnersManager.Exists)
		{
			List<string> identifiers = new List<string>();

			foreach (FarmOwner farm in FarmOwnersManager.Instance.owners)
			{
				identifiers.Add(farm.Identifier);
			}

			return identifiers.ToArray();
		}
		return new string[0];
	}

	/// <summary>
	/// Fixed suggestions for the amount argument; the command also accepts any other number that
	/// parses.
	/// </summary>
	public static IEnumerable<string> AddReputationCheatAutoComplete()
	{
		return new string[] { "0.1", "0.2", "0.5", "-0.1", "-0.2", "-0.5"};
	}
	#endregion
	#endregion
}
