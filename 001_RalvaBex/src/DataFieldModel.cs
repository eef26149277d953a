using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataFieldModel", fileName = "New DataFieldModel")]
public class DataFieldModel : BaseDataSheetModel<DataField>
{
	/// <summary>
	/// Falls back to Plow for an unknown field or an unparsable state name. Harvest and Clear are
	/// never returned as starting states.
	/// </summary>
	public FarmFieldCycleStatesTypes GetStartingCycleState(string identifier)
	{
		DataField field = GetById(identifier);

		if (field == null)
		{
			return FarmFieldCycleStatesTypes.Plow;
		}

		string state = field.startingCycleState.Trim();

		// IsDefined checks the exact case-sensitive name, and it also accepts numeric strings only
		// if they match a defined value, so Parse below cannot throw.
		if (!System.Enum.IsDefined(typeof(FarmFieldCycleStatesTypes), state))
		{
			return FarmFieldCycleStatesTypes.Plow;
		}


		FarmFieldCycleStatesTypes startingState = (FarmFieldCycleStatesTypes)System.Enum.Parse(typeof(FarmFieldCycleStatesTypes), state);

		// Check if the starting state is not valid...
		if (startingState == FarmFieldCycleStatesTypes.Harvest ||
			startingState == FarmFieldCycleStatesTypes.Clear)
		{
			// ...set the state to a valid state
			startingState = FarmFieldCycleStatesTypes.Plow;
		}

		return startingState;
	}

	/// <summary>
	/// Falls back to Wheat for an unknown field or an unknown name. None, the grass types and Hay
	/// are replaced with Wheat, so only sowable crops start a cycle.
	/// </summary>
	public FieldCropType GetStartingCycleCrop(string identifier)
	{
		DataField field = GetById(identifier);

		if (field == null)
		{
			return FieldCropType.Wheat;
		}

		string crop = field.startingCycleCrop.Trim();

		if (!System.Enum.IsDefined(typeof(FieldCropType), crop))
		{
			return FieldCropType.Wheat;
		}

		FieldCropType startingCrop = (FieldCropType)System.Enum.Parse(typeof(FieldCropType), crop);


		// Check if the starting crop is not valid...
		if (startingCrop == FieldCropType.None ||
			startingCrop == FieldCropType.Grass ||
			startingCrop == FieldCropType.GrassMowed ||
			startingCrop == FieldCropType.Hay)
		{
			// ...set the crop to a valid crop
			startingCrop = FieldCropType.Wheat;
		}

		return startingCrop;
	}

	/// <summary>
	/// Falls back to Sown. None and Withered are not allowed as starting stages.
	/// </summary>
	public FieldCropGrowthStage GetStartingCycleCropStage(string identifier)
	{
		DataField field = GetById(identifier);

		if (field == null)
		{
			return FieldCropGrowthStage.Sown;
		}

		string cropStage = field.startingCycleCropStage.Trim();

		if (!System.Enum.IsDefined(typeof(FieldCropGrowthStage), cropStage))
		{
			return FieldCropGrowthStage.Sown;
		}

		FieldCropGrowthStage startingCropStage = (FieldCropGrowthStage)System.Enum.Parse(typeof(FieldCropGrowthStage), cropStage);


		// Check if the starting crop stage is not valid...
		if (startingCropStage == FieldCropGrowthStage.None ||
			startingCropStage == FieldCropGrowthStage.Withered)
		{
			// ...set the crop stage to a valid one
			startingCropStage = FieldCropGrowthStage.Sown;
		}

		return startingCropStage;
	}
}
