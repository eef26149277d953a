/*
 * Looks up attachment rows by id, job type, field size or seed type, and derives prices from them.
 * The price helpers return 0 for an unknown id. Sell and maintenance figures scale the base values
 * by the ownership-hours bracket that DataSheet.EquipmentDepreciationModel returns. The list
 * filters read DataSheet.AttachmentModel's rows in sheet order and return a new list on each call.
 */
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataAttachmentModel", fileName = "New DataAttachmentModel")]
public class DataAttachmentModel : BaseDataSheetModel<DataAttachment>
{
	/// <summary>
	/// Returns the row's purchase price, or 0 when no attachment has this id.
	/// </summary>
	public int GetPriceById(string identifier)
	{
		DataAttachment attachment = GetById(identifier);

		if (attachment == null)
		{
			return 0;
		}

		return attachment.price;
	}

	/// <summary>
	/// Integer division truncates, so a price of 2550 gives 25 and any price below 100 gives 0. An
	/// unknown id also gives 0.
	/// </summary>
	public int GetRentalPriceById(string identifier)
	{
		DataAttachment attachment = GetById(identifier);

		if (attachment == null)
		{
			return 0;
		}

		return attachment.price / 100;
	}

	/// <summary>
	/// Reads the sheet's own rentalPrice column rather than deriving it from price; an unknown id
	/// gives 0.
	/// </summary>
	public int GetRentalCostById(string identifier)
	{
		DataAttachment attachment = GetById(identifier);

		if (attachment == null)
		{
			return 0;
		}

		return attachment.rentalPrice;
	}

	/// <summary>
	/// Multiplies the base price by the bracket's selling factor and floors the result. For
	/// example, a price of 10000 at 150 hours uses the 101-200 bracket, and a factor of 0.8 there
	/// yields 8000.
	/// </summary>
	public int GetSellPrice(string identifier, float ownershipHours)
	{
		DataAttachment attachment = GetById(identifier);

		if (attachment == null)
		{
			return 0;
		}

		DataEquipmentDepreciation equipment = DataSheet.EquipmentDepreciationModel.GetByHours(ownershipHours);

		// Stays 0 when no bracket row is found, which makes the result 0.
		float valueMultiplier = 0.0f;

		if (equipment != null)
		{
			valueMultiplier = equipment.selling;
		}

		int sellPrice = Mathf.FloorToInt(valueMultiplier * attachment.price);

		return sellPrice;
	}

	/// <summary>
	/// Uses the same bracket lookup as GetSellPrice, but applies the maintenance factor to the
	/// row's maintenance value and floors the product.
	/// </summary>
	public int GetMaintenanceCost(string identifier, float ownershipHours)
	{
		DataAttachment attachment = GetById(identifier);

		if (attachment == null)
		{
			return 0;
		}

		DataEquipmentDepreciation equipment = DataSheet.EquipmentDepreciationModel.GetByHours(ownershipHours);

		float valueMultiplier = 0.0f;

		if (equipment != null)
		{
			valueMultiplier = equipment.maintenance;
		}

		int maintenanceCost = Mathf.FloorToInt(valueMultiplier * attachment.maintenance);

		return maintenanceCost;
	}

	/// <summary>
	/// Collects rows from DataSheet.AttachmentModel whose JobType matches, keeping sheet order.
	/// Returns an empty list when that model reference is null.
	/// </summary>
	public List<DataAttachment> GetJobTypeAttachmentDataList(JobTypes jobType)
	{
		List<DataAttachment> jobTypeAttachmentDataList = new List<DataAttachment>();

		DataAttachmentModel attachmentModel = DataSheet.AttachmentModel;

		if (attachmentModel == null)
		{
			return jobTypeAttachmentDataList;
		}

		foreach (DataAttachment data in attachmentModel.data)
		{
			if (data.JobType == jobType)
			{
				jobTypeAttachmentDataList.Add(data);
			}
		}

		return jobTypeAttachmentDataList;
	}

	/// <summary>
	/// Adds a hectare range test with both bounds inclusive, so a 5-hectare field matches a row
	/// with minHectare 5 or maxHectare 5.
	/// </summary>
	public List<DataAttachment> GetJobTypeFieldSizeAttachmentDataList(JobTypes jobType, float fieldHectareSize)
	{
		List<DataAttachment> jobTypeFieldSizeAttachmentDataList = new List<DataAttachment>();

		DataAttachmentModel attachmentModel = DataSheet.AttachmentModel;

		if (attachmentModel == null)
		{
			return jobTypeFieldSizeAttachmentDataList;
		}

		foreach (DataAttachment data in attachmentModel.data)
		{
			if (data.JobType == jobType)
			{
				if (data.minHectare <= fieldHectareSize &&
					data.maxHectare >= fieldHectareSize)
				{
					jobTypeFieldSizeAttachmentDataList.Add(data);
				}
			}
		}

		return jobTypeFieldSizeAttachmentDataList;
	}

	/// <summary>
	/// Filters this instance's own data for mowing attachments, using the LinqExtensions helpers.
	/// </summary>
	public List<DataAttachment> GetGrassMowingAttachmentDataList()
	{
		return data
			.WhereSafe(i => i.JobType == JobTypes.Mowing)
			.ToListSafe();
	}

	/// <summary>
	/// Keeps seeding rows whose inclusive hectare range covers the field and whose SeedTypes
	/// contain seedType.
	/// </summary>
	public List<DataAttachment> GetFieldSizeSeedTypeAttachmentDataList(float fieldHectareSize, FieldCropType seedType)
	{
		JobTypes jobType = JobTypes.Seeding;

		List<DataAttachment> attachments = new List<DataAttachment>();

		DataAttachmentModel attachmentModel = DataSheet.AttachmentModel;

		if (attachmentModel == null)
		{
			return attachments;
		}

		foreach (DataAttachment data in attachmentModel.data)
		{
			if (data.JobType == jobType)
			{
				if (data.minHectare <= fieldHectareSize &&
					data.maxHectare >= fieldHectareSize)
				{
					// Check all the seed types
					foreach (FieldCropType seedTypeItem in data.SeedTypes)
					{
						// If there's a match...
						if( seedTypeItem == seedType)
						{
							// ...add it to the list of attachments
							attachments.Add(data);
							// Stops scanning after the first match, so a row that lists the same
							// seed twice is added only once.
							break;
						}
					}
				}
			}
		}

		return attachments;
	}

	/// <summary>
	/// Returns null when no row has the given id.
	/// </summary>
	public string GetPrefabNameById(string identifier)
	{
		DataAttachment attachment = GetById(identifier);

		if (attachment != null)
		{
			return attachment.prefabName;
		}

		return null;
	}

	/// <summary>
	/// Splits the comma-separated interactablecroptypes column, trims the spaces from each part and
	/// converts each part with FromString. For example, "Wheat, Barley" yields two entries.
	/// </summary>
	public List<FieldCropType> GetInteractableCropTypes(string identifier)
	{
		DataAttachment dataAttachment = GetById(identifier);

		string[] cropTypes = dataAttachment.interactablecroptypes.Split(',');
		List<FieldCropType> cropTypesEnumList = new List<FieldCropType>();
		foreach (string cropType in cropTypes)
		{
			// Remove any trailing characters
			string cropTypeSanitised = cropType.Trim(' ');

			// Convert to enum
			cropTypesEnumList.Add(cropTypeSanitised.FromString());
		}
		return cropTypesEnumList;
	}
}
