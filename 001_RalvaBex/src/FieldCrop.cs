/*
 * Packs one crop's state into a Color32 and back: the constructor unpacks the channels, and Data
 * repacks them in the same bit layout, so the two must change together. Age is measured against
 * the owning field's local time, and that age is combined with the field's growth units and a
 * crop-model stage table to give the growth stage that the Filter overloads test.
 */
using System;

using UnityEngine;

public struct FieldCrop
{
	public static readonly FieldCrop None = default(FieldCrop);

	public int Index;
	public Vector3 LocalPosition;

	public FarmField Field;
	public FieldCropType Type;
	public bool IsHarvested;
	public int Timestamp;
	public byte Random;

	public FieldCrop(int i, Vector3 localPosition, Color32 data)
	{
		this.Index = i;
		this.LocalPosition = localPosition;

		// Timestamp is 16 bits, with the low byte in b and the high byte in a.
		this.Timestamp = data.b | data.a << 8;

		this.Field = SingleSceneSingleton<FarmlandManager>.Instance.GetFieldWithFieldIndex(data.g & 0x1F);
		this.Type = (FieldCropType)(data.r & 0xF);
		this.IsHarvested = (data.r & 0x10) != 0;
		// Random holds six bits. The low three come from r bits 5-7, and the high three come from
		// g bits 5-7, which g >> 2 & 0x38 moves to bits 3-5.
		this.Random = (byte)((data.g >> 2 & 0x38) | (data.r >> 5 & 0x7));
	}

	public Color32 Data
	{
		get
		{
			ushort timestamp = (ushort)Timestamp;

			return new Color32(
				(byte)((((byte)Type) & 0xF) | (IsHarvested ? 0x10 : 0) | (Random << 5)),
				(byte)(((Field ? Field.fieldIndex : 0) & 0x1F) | (Random << 2 & 0xE0)),
				(byte)(timestamp),
				(byte)(timestamp >> 8)
			);
		}
	}

	public int GetCropAge()
	{
		int toTimestamp = ((int)Field.fieldData.localTime) & 0xFFFF;
		int age = toTimestamp - Timestamp;
		if (age < 0)
		{
			// Handles the 16-bit clock wrapping. With a timestamp of 65530 and a local time of 5,
			// age is -65525, and adding 0x10000 gives 11.
			age += 0x10000;
		}
		return age;
	}

	public FieldCropGrowthStage GetCropStage()
	{
		int age = GetCropAge();

		int growthUnits = Field.GetGrowthUnits(age);

		return GetCropStage(age, growthUnits);
	}

	public FieldCropGrowthStage GetCropStage(int age, int growthUnits)
	{
		int[] stages = DataSheet.CropModel.GetStages((byte)Type - 1);
		// The stage is the index of the first threshold above growthUnits. The crop is Withered if
		// its age passes stages[3] or if growthUnits reaches every threshold.
		if (age * 3600 < stages[3])
		{
			for (int i = 0; i < 4; i++)
			{
				if (stages[i] > growthUnits)
				{
					return (FieldCropGrowthStage)i;
				}
			}
		}
		return FieldCropGrowthStage.Withered;
	}

	public bool Filter(FieldCropType CropType)
	{
		return Type == CropType || CropType == FieldCropType.None;
	}

	public bool Filter(FarmLandCropState CropState)
	{
		return CropState == FarmLandCropState.None || IsHarvested == (CropState == FarmLandCropState.Harvested);
	}

	public bool Filter(FieldCropGrowthStage GrowthStage)
	{
		return GrowthStage == FieldCropGrowthStage.None || GetCropStage() == GrowthStage;
	}

	public bool Filter(FieldCropType CropType, FarmLandCropState CropState, FieldCropGrowthStage GrowthStage)
	{
		return Filter(CropType) && Filter(CropState) && Filter(GrowthStage);
	}
}
