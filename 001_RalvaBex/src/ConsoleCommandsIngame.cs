/*
 * Drives a running game scene from the in-game console: each static method marked as a command
 * handler takes typed arguments and passes the work to a scene manager, covering money, spawning
 * of vehicles, attachments and movable objects, farm field states, career jobs and achievements.
 * Handlers are registered when this component wakes and removed when it is destroyed. Most
 * commands first confirm that the manager they need exists, then return quietly on a missing
 * object or failed lookup. Autocomplete methods build suggestion lists from the same data the
 * commands accept, and private properties fetch each manager from its scene singleton on every
 * read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Opencoding.Console;
using Opencoding.CommandHandlerSystem;
using ZENTAVIO;
using UnityEngine;

public class ConsoleCommandsIngame : MonoBehaviour
{
	/// <summary>
	/// Command handlers are static methods, so they are registered by type; OnDestroy reverses this
	/// so the commands leave the console once this component is gone.
	/// </summary>
	void Awake()
	{
		CommandHandlers.RegisterCommandHandlers(typeof(ConsoleCommandsIngame));
	}

	private void OnDestroy()
	{
		CommandHandlers.UnregisterCommandHandlers(typeof(ConsoleCommandsIngame));
	}

	// Commands, type them in the ingame console in game.   
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "AmountOfFieldPixels")]
    static void AmountOfFieldPixels ()
	{
		int cnt = FarmlandManager.CalulateHowManyTerrainPixelsAreInTheFields();

		UnityEngine.Debug.Log("Total amount of field pixels: " + cnt);
	}

	/// <summary>
	/// Adds the parsed amount to the player's money as an Other transaction; NumberStyles.Any with
	/// the invariant culture reads input such as "1,000" as 1000.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "AddMoney")]
	static void AddMoney(
		[Autocomplete(typeof(ConsoleCommandsIngame), "AddMoneyAutocomplete")]
		string amount
		)
	{
		if (PlayerEconomyManager == null) {
			return;
		}

		int money = 0;
		// On text that is not a number or does not fit an int, such as "abc" or "3000000000",
		// TryParse sets money to 0, and that 0 is what gets passed on.
		Int32.TryParse(amount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out money);

		PlayerEconomyManager.AddMoney(money, PlayerTransactionType.Other);
	}

	/// <summary>
	/// Parses the amount exactly as AddMoney does, then passes it to Repay; it shares AddMoney's
	/// suggestion list.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "PayOfDebt")]
	static void PayOfDebt(
		[Autocomplete(typeof(ConsoleCommandsIngame), "AddMoneyAutocomplete")]
		string amount
		)
	{
		if (PlayerEconomyManager == null) {
			return;
		}

		int money = 0;
		Int32.TryParse(amount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out money);

		PlayerEconomyManager.Repay(money);
	}

	/// <summary>
	/// Suggestion strings for the amount argument of AddMoney and PayOfDebt; the commands parse
	/// them like typed text.
	/// </summary>
	public static IEnumerable<string> AddMoneyAutocomplete()
	{
		return new []{"100", "1000", "10000", "100000", "1000000", "1000000"};
	}

	/// <summary>
	/// Spawns a movable object by data sheet identifier in front of the player, with the player's
	/// rotation. The checks run in order (manager present, prefab spawnable, player group present),
	/// the first failure ends the command, and only a missing prefab is logged.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "SpawnMoveableObject")]
	static void SpawnMoveableObject(
		[Autocomplete(typeof(ConsoleCommandsIngame), "SpawnMoveableObjectIdentifierAutocomplete")]
		string identifier
		)
	{
		if (!SingleSceneSingleton<MoveableObjectManager>.Exists) {
			return;
		}

		// Check if the prefab actually exists
		if (!MoveableObjectManager.CheckIfMoveableObjectIdCanBeSpawned(identifier))
		{
			Debug.LogError("SpawnMoveableObject: " + identifier + " has no prefab in resources, ie. it does not exist!");
			return;
		}

		// Player position ie. where to spawn the object
		if (PlayerGroup == null) {
			return;
		}

		// Get player position
		var playerPosition = PlayerGroup.GetPlayerLocation();
		var playerForwardVector = PlayerGroup.GetPlayerForward();

		// The forward vector is scaled by 10 and added to the position; a player at (5, 0, 5) with
		// forward (0, 0, 1) gets a spawn point of (5, 0, 15).
		playerPosition = playerPosition + playerForwardVector * 10.0f;

		var playerRotation = PlayerGroup.GetPlayerRotation();

		// Request to create a moveable object
		MoveableObjectManager.CreateMoveableObject(identifier,
			playerPosition,
			playerRotation);
	}

	/// <summary>
	/// Lists the identifier of each non-null movable object row in data sheet order, or an empty
	/// array while the model is not loaded, so the console still gets a result.
	/// </summary>
	public static IEnumerable<string> SpawnMoveableObjectIdentifierAutocomplete()
	{
		if (DataSheet.MoveableObjectModel == null)
		{
			return new string[]{};
		}

		var elements = new List<string>();
		var dataMoveableObject = DataSheet.MoveableObjectModel.data;

		foreach (DataMoveableObject item in dataMoveableObject)
		{
			if (item != null) {
				elements.Add(item.identifier);
			}
		}

		return elements;
	}
	

	/// <summary>
	/// Overwrites the dirtiness percentage stored on the player's current vehicle; the suggested
	/// values run from 0.0 to 1.0 in steps of 0.1.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "SetDirtiness")]
	static void SetDirtiness(
		[Autocomplete(typeof(ConsoleCommandsIngame), "VehicleDirtinessAutocomplete")]
		string percentage
		)
	{
		if (!SingleSceneSingleton<PlayerGroupManager>.Exists) {
			return;
		}

		// a vehicle is required
		PlayerVehicle playerVehicle = PlayerGroupManager.PlayerGroup.vehicle;
		// Nothing happens while the player group has no vehicle.
		if (playerVehicle == null) {
			return;
		}

		float dirtPercentage = playerVehicle.PlayerVehicleData.dirtinessPercentage;
		// The invariant culture makes "0.5" read as one half whatever the system locale uses as
		// decimal separator.
		float.TryParse(percentage, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dirtPercentage);

		// Store the new values
		playerVehicle.PlayerVehicleData.dirtinessPercentage = dirtPercentage;
	}

	public static IEnumerable<string> VehicleDirtinessAutocomplete()
	{
		List<string> values = new List<string>();

		values.Add("0.0");
		values.Add("0.1");
		values.Add("0.2");
		values.Add("0.3");
		values.Add("0.4");
		values.Add("0.5");
		values.Add("0.6");
		values.Add("0.7");
		values.Add("0.8");
		values.Add("0.9");
		values.Add("1.0");

		return values;
	}

	/// <summary>
	/// Attaches or detaches a front loader on the player's current vehicle through the equipment
	/// manager; without a player group manager or a vehicle it does nothing.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "AttachFrontloader")]
	static void AttachFrontloader(
		bool attach
		)
	{
		if (!SingleSceneSingleton<PlayerGroupManager>.Exists) {
			return;
		}

		// a vehicle is required
		PlayerVehicle playerVehicle = PlayerGroupManager.PlayerGroup.vehicle;
		if (playerVehicle == null) {
			return;
		}

		EquipmentManager.SetFrontLoader(playerVehicle, attach);
	}
	
	public static IEnumerable<string> AttachFrontloaderAutocomplete()
	{
		List<string> values = new List<string>();

		values.Add("true");
		values.Add("false");

		return values;
	}

	/// <summary>
	/// Spawns a vehicle ten units ahead of the player with the same order of checks as
	/// SpawnMoveableObject; playerOwned is true when the console call leaves it out.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "SpawnVehicle")]
	static void SpawnVehicle(
		[Autocomplete(typeof(ConsoleCommandsIngame), "SpawnVehicleIdentifierAutocomplete")]
		string identifier
		, bool playerOwned = true)
	{
		// Ensure that equipmentmanager exists..
		if (!SingleSceneSingleton<EquipmentManager>.Exists) {
			return;
		}

		// Check if the prefab actually exists
		if (!EquipmentManager.CheckIfVehicleIdCanBeSpawned(identifier))
		{
			Debug.LogError("SpawnVehicle: " + identifier + " has no prefab in resources, ie. it does not exist!");
			return;
		}

		// Player position ie. where to spawn the vehicle
		if (PlayerGroup == null) {
			return;
		}

		// Get player position
		var playerPosition = PlayerGroup.GetPlayerLocation();
		var playerForwardVector = PlayerGroup.GetPlayerForward();

		playerPosition = playerPosition + playerForwardVector * 10.0f;

		var playerRotation = PlayerGroup.GetPlayerRotation();

		// Request to create vehicle
		EquipmentManager.CreateVehicle(identifier, playerPosition, playerRotation, playerOwned, false, false, false);
	}

	/// <summary>
	/// Vehicle identifiers from the vehicle data sheet, skipping null rows; empty while that sheet
	/// is not loaded.
	/// </summary>
	public static IEnumerable<string> SpawnVehicleIdentifierAutocomplete()
	{
		if (DataSheet.VehicleModel == null)
		{
			return new string[]{};
		}

		var elements = new List<string>();
		var dataVehicle = DataSheet.VehicleModel.data;

		foreach (DataVehicle item in dataVehicle)
		{
			if (item != null) {
				elements.Add(item.identifier);
			}
		}

		return elements;
	}

	/// <summary>
	/// Spawns an attachment ten units ahead of the player with the same checks as SpawnVehicle;
	/// playerOwned again defaults to true.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "SpawnAttachment")]
	static void SpawnAttachment(
		[Autocomplete(typeof(ConsoleCommandsIngame), "SpawnAttachmentIdentifierAutocomplete")]
		string identifier
		, bool playerOwned = true)
	{
		// Ensure that equipmentmanager exists..
		if (!SingleSceneSingleton<EquipmentManager>.Exists) {
			return;
		}

		// Check if the prefab actually exists
		if (!EquipmentManager.CheckIfAttachmentIdCanBeSpawned(identifier))
		{
			Debug.LogError("SpawnAttachment: " + identifier + " has no prefab in resources, ie. it does not exist!");
			return;
		}

		// Player position ie. where to spawn the attachment
		if (PlayerGroup == null) {
			return;
		}

		// Get player position
		var playerPosition = PlayerGroup.GetPlayerLocation();
		var playerForwardVector = PlayerGroup.GetPlayerForward();

		playerPosition = playerPosition + playerForwardVector * 10.0f;

		var playerRotation = PlayerGroup.GetPlayerRotation();

		// Request to create attachment
		EquipmentManager.CreateAttachment(identifier, playerPosition, playerRotation, playerOwned, false, false, null);
	}

	/// <summary>
	/// Attachment identifiers from the attachment data sheet, skipping null rows; empty while that
	/// sheet is not loaded.
	/// </summary>
	public static IEnumerable<string> SpawnAttachmentIdentifierAutocomplete()
	{
		if (DataSheet.AttachmentModel == null)
		{
			return new string[]{};
		}

		var elements = new List<string>();
		var dataVehicle = DataSheet.AttachmentModel.data;

		foreach (DataAttachment item in dataVehicle)
		{
			if (item != null) {
				elements.Add(item.identifier);
			}
		}

		return elements;
	}




	// ********************************************************************
	// Farm fields
	// ********************************************************************

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "TestFieldsSowingPerformance")]
    static void TestFieldsSowingPerformance ()
	{
		FarmlandManager.TestFieldsSowingPerformance();
	}

	/// <summary>
	/// Every field command resolves its field through CheckAndGetFarmField and does nothing when
	/// that yields null, which includes a scene without a farmland manager.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "PauseFieldCycle")]
	static void PauseFieldCycle(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier
		)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		farmField.PauseFieldCycle();
    }

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "ResumeFieldCycle")]
	static void ResumeFieldCycle(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier
		)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		farmField.ResumeFieldCycle();
    }

	/// <summary>
	/// The growth pause and resume commands act on any resolved field; unlike BarrenField they do
	/// not check ownership.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "PauseFieldGrowth")]
	static void PauseFieldGrowth(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier
		)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		farmField.PauseGrowhtOnPlayerField();
    }

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "ResumeFieldGrowth")]
	static void ResumeFieldGrowth(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier
		)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		farmField.ResumeGrowhtOnPlayerField();
    }

	/// <summary>
	/// Acts only on player-owned fields; for any other field the command has no effect.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "BarrenField")]
	static void BarrenField(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier
		)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		if (farmField.IsFieldOwnedByPlayer)
		{
			farmField.Barren();
		}
    }

	/// <summary>
	/// Player-owned fields run the Plow action itself; other fields are set straight to the Plow
	/// cycle state, with crop and stage fixed at Wheat and Sown, the same pair CultivateField and
	/// ClearField pass.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "PlowField")]
	static void PlowField(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier
		)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		if (farmField.IsFieldOwnedByPlayer)
		{
			farmField.Plow();
		}
		else
		{
			farmField.SetFieldCycleState(FarmFieldCycleStatesTypes.Plow, FieldCropType.Wheat, FieldCropGrowthStage.Sown, true);
		}

    }
	
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "CultivateField")]
	static void CultivateField(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier
		)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		if (farmField.IsFieldOwnedByPlayer)
		{
			farmField.Cultivate();
		}
		else
		{
			farmField.SetFieldCycleState(FarmFieldCycleStatesTypes.Cultivate, FieldCropType.Wheat, FieldCropGrowthStage.Sown, true);
		}
    }


	/// <summary>
	/// A player-owned field is cleared and then sown with seedType, and growthState is not used on
	/// that path; any other field jumps to the Growth cycle state with both arguments.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "SowField")]
	static void SowField(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier,
		FieldCropType seedType,
		FieldCropGrowthStage growthState
		)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}


		if (farmField.IsFieldOwnedByPlayer)
		{
			farmField.Clear();
			farmField.Sow(seedType, int.MinValue);
		}
		else
		{
			farmField.SetFieldCycleState(FarmFieldCycleStatesTypes.Growth, seedType, growthState, true);
		}
    }
    
    /// <summary>
    /// The calls run in order: the field first gets the "Owner_2" ownership, so the Growth state is
    /// applied while it is not player-owned, as in SowField's other branch, and only then is the
    /// field handed to the player.
    /// </summary>
    [Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "SowSetOwner")]
    static void SowSetOwner(
        [Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
        string fieldIdentifier,
        FieldCropType seedType,
        FieldCropGrowthStage growthState)
    {
        FarmField farmField = CheckAndGetFarmField(fieldIdentifier);
		
		if (farmField == null)
		{
			return;
		}
		
		farmField.SetFieldOwnership("Owner_2");
        farmField.SetFieldCycleState(FarmFieldCycleStatesTypes.Growth, seedType, growthState, true);
		farmField.SetFieldOwnershipToPlayer();
    }

	/// <summary>
	/// Player-owned fields harvest seedType directly; other fields are set to the Harvest cycle
	/// state for that crop with the stage fixed at Sown.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "HarvestField")]
	static void HarvestField(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier, FieldCropType seedType)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		if (farmField.IsFieldOwnedByPlayer)
		{
			farmField.Harvest(seedType);
		}
		else
		{
			farmField.SetFieldCycleState(FarmFieldCycleStatesTypes.Harvest, seedType, FieldCropGrowthStage.Sown, true);
		}
    }


	/// <summary>
	/// Player-owned fields are cleared directly; other fields are set to the Clear cycle state with
	/// the fixed Wheat and Sown arguments.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "ClearField")]
	static void ClearField(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		if (farmField.IsFieldOwnedByPlayer)
		{
			farmField.Clear();
		}
		else
		{
			farmField.SetFieldCycleState(FarmFieldCycleStatesTypes.Clear, FieldCropType.Wheat, FieldCropGrowthStage.Sown, true);
		}
    }


	/// <summary>
	/// This and the following water, nutrient and infestation setters pass the call to the resolved
	/// field whoever owns it.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "FieldSetWaterLow")]
	static void FieldSetWaterLow(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		farmField.SetWaterLow();
	}

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "FieldSetWaterHigh")]
	static void FieldSetWaterHigh(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		farmField.SetWaterHigh();
	}

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "FieldSetNutratedLow")]
	static void FieldSetNutratedLow(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		farmField.SetNutratedLow();
	}

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "FieldSetNutratedHigh")]
	static void FieldSetNutratedHigh(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		farmField.SetNutratedHigh();
	}

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "FieldSetNoninfestedLow")]
	static void FieldSetNoninfestedLow(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		farmField.SetNoninfestedLow();
	}

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "FieldSetNoninfestedHigh")]
	static void FieldSetNoninfestedHigh(
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		farmField.SetNoninfestedHigh();
	}

	/// <summary>
	/// Logs the plowed and cultivated percentages, each followed by its QR value, as a warning.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "FieldPrintStats")]
    static void FieldPrintStats (
		[Autocomplete(typeof(ConsoleCommandsIngame), "FieldIdentifiersAutocomplete")]
		string fieldIdentifier
		)
	{
		FarmField farmField = CheckAndGetFarmField(fieldIdentifier);

		if (farmField == null)
		{
			return;
		}

		string statsText = string.Format("Farmfield {0}, plowed {1} {2}, cultivated {3} {4}, " ,
				fieldIdentifier,
				farmField.PercentagePlowed,
				farmField.PercentagePlowedQR,
				farmField.PercentageCultivated,
				farmField.PercentageCultivatedQR
				);

			// Passing farmField as the context object lets a click on the log entry in the Unity
			// editor highlight that field's object.
			UnityEngine.Debug.LogWarning(statsText, farmField);
	}

	/// <summary>
	/// Farmland field names carry a "Field_" prefix that console arguments leave out, so typing
	/// "12" looks up "Field_12"; returns null when no farmland manager exists.
	/// </summary>
	private static FarmField CheckAndGetFarmField(string fieldIdentifier)
	{
		if (!SingleSceneSingleton<FarmlandManager>.Exists) {
			return null;
		}

		return FarmlandManager.GetFarmField("Field_" + fieldIdentifier);
	}

	public static IEnumerable<string> FieldIdentifiersAutocomplete()
	{
		if (!SingleSceneSingleton<FarmlandManager>.Exists) {
			return new string[]{};
		}

		var elements = new List<string>();

		foreach (FarmField ff in FarmlandManager.FarmFields)
		{
			// Replace strips every "Field_" occurrence, so "Field_12" is offered as "12", which
			// CheckAndGetFarmField turns back into "Field_12".
			elements.Add(ff.fieldIdentifier.Replace("Field_", string.Empty));
		}

		return elements;
	}

	// ***************************************************
	// Dialog / Jobs / Achivement
	// ***************************************************

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "JumpToCareerStep")]
	static void JumpToCareerStep(
		[Autocomplete(typeof(ConsoleCommandsIngame), "CareerStepNames")]
		string stepIndexName
		)
	{
		// The jobs manager, its design collection and the career job must all exist, or the
		// command returns without effect.
		if (!SingleSceneSingleton<JobsManager>.Exists) {
			return;
		}

		if (Jobs.jobDesignCollection == null) {
			return;
		}

		JobDesignData jdd = Jobs.jobDesignCollection.CareerJob;

		if (jdd == null) {
			return;
		}

		// The step is found by name with a linear search and the first match wins; with steps
		// "Intro" and "Plow", typing "Plow" gives index 1, while an unknown name leaves -1 and
		// nothing happens.
		int stepIndex = -1;
		for (int i = 0; i < jdd.stepsList.Count; i++)
		{
			if (jdd.stepsList[i].name == stepIndexName)
			{
				stepIndex = i;
				break;
			}
		}

		if (stepIndex == -1) {
			return;
		}

		Jobs.JumpToCareerStep(stepIndex);
	}

	/// <summary>
	/// Returns career step names in list order, the same names JumpToCareerStep searches; the list
	/// stays empty when any of the same prerequisites is missing.
	/// </summary>
	public static IEnumerable<string> CareerStepNames()
	{
		var elements = new List<string>();

		if (!SingleSceneSingleton<JobsManager>.Exists) {
			return elements;
		}

		if (Jobs.jobDesignCollection == null) {
			return elements;
		}

		JobDesignData jdd = Jobs.jobDesignCollection.CareerJob;

		if (jdd == null) {
			return elements;
		}

		for (int i = 0; i < jdd.stepsList.Count; i++)
		{
			elements.Add(jdd.stepsList[i].name);
		}

		return elements;
	}

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "CancelCurrentJob")]
	static void CancelCurrentJob()
	{
		if (!SingleSceneSingleton<JobsManager>.Exists) {
			return;
		}

		Jobs.CancelCurrentJob();
	}

	/// <summary>
	/// Both achievement commands only reach the achievements manager when it exists in the scene.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "AchievementSetJobsCompletedTo99")]
	static void AchievementSetJobsCompletedTo99()
	{
		if (!SingleSceneSingleton<ZENTAVIOAchievementsManager>.Exists) {
			return;
		}

		AchievementsManager.SetJobCompletedTo99();
	}

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "AchievementSetJobCompletedFarmOwnerIdsList")]
	static void AchievementSetJobCompletedFarmOwnerIdsList()
	{
		if (!SingleSceneSingleton<ZENTAVIOAchievementsManager>.Exists) {
			return;
		}

		AchievementsManager.SetJobCompletedFarmOwnerIdsList();
	}

	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "CheatSowerNoSeeds")]
	static void CheatSowerNoSeeds(
		bool cheatOn
		)
	{
		CheatNoSeedsRequired = cheatOn;
	}

	/// <summary>
	/// Static, so the value outlives this component and scene changes; it starts false until
	/// CheatSowerNoSeeds sets it.
	/// </summary>
	public static bool CheatNoSeedsRequired
	{
		get;
		set;
	}

	/// <summary>
	/// Sums the crop counts of all farm fields and prices each crop at 24 bytes.
	/// </summary>
	[Opencoding.CommandHandlerSystem.CommandHandlerAttribute(Name = "CaculateTotalCropByteSize")]
	static void CaculateTotalCropByteSize()
	{
		if (!SingleSceneSingleton<FarmlandManager>.Exists)
		{
			return;	
		}

		uint cropCount = 0;
		foreach(FarmField ff in FarmlandManager.FarmFields)
		{
			cropCount += ff.TotalCropsCount();
		}

		// The uint product wraps unless overflow checking is enabled, which happens above
		// 178,956,970 crops.
		uint bytes = cropCount * 24;
		// Integer division by 1,000,000 gives whole decimal megabytes, truncated: 100,000 crops
		// make 2,400,000 bytes and 2 MB.
		uint mB = bytes / 1000000;

		UnityEngine.Debug.LogWarning(string.Format("CaculateTotalCropByteSize: totalcrops: {0}   bytesize: {1}   mb: {2}", cropCount, bytes, mB));
	}

	/// <summary>
	/// These accessors look up each scene singleton when read instead of caching it, so the
	/// commands test Exists or null before use.
	/// </summary>
	static PlayerGroup PlayerGroup
	{
		get{
			return PlayerGroupManager.PlayerGroup;
		}
	}

	static EquipmentManager EquipmentManager
	{
		get{
			return SingleSceneSingleton<EquipmentManager>.Instance;
		}
	}


	static FarmlandManager FarmlandManager
	{
		get{
			return SingleSceneSingleton<FarmlandManager>.Instance;
		}
	}

	static PlayerEconomyManager PlayerEconomyManager
	{
		get
		{
			return SingleSceneSingleton<PlayerEconomyManager>.Instance;
		}
	}

	static JobsManager Jobs
	{
		get{
			return SingleSceneSingleton<JobsManager>.Instance;
		}
	}

	static ZENTAVIOAchievementsManager AchievementsManager
	{
		get{
			return SingleSceneSingleton<ZENTAVIOAchievementsManager>.Instance;
		}
	}

	static MoveableObjectManager MoveableObjectManager
	{
		get{
			return SingleSceneSingleton<MoveableObjectManager>.Instance;
		}
	}

	static FarmGroupsManager FarmGroupsManager
	{
		get{
			return SingleSceneSingleton<FarmGroupsManager>.Instance;
		}
	}

}
