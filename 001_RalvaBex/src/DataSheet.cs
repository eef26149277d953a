/*
 * Gives static access to every data sheet model through one DataSheet asset loaded from Resources.
 * The asset holds serialized references to each model, and each static property reads its model
 * through the lazily loaded Instance. That instance is only available while
 * TSSceneManager.Instance exists. Model classes call back through these properties, for example
 * when attachment prices read EquipmentDepreciationModel.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataSheet", fileName = "New DataSheet")]
public class DataSheet : ScriptableObject
{
	/// <summary>
	/// This is a Resources-relative path without a file extension, as Resources.Load expects.
	/// </summary>
	const string C_DATASHEET_RESOURCES_PATH = "data/datasheet";

	/// <summary>
	/// Caches the loaded asset for all static accessors; it is cleared when the scene manager is
	/// absent.
	/// </summary>
	static DataSheet instance;

	/// <summary>
	/// Each model reference is assigned on the asset in the inspector; an unassigned slot makes its
	/// property return null.
	/// </summary>
	[SerializeField]
	DataAttachmentModel attachmentModel;
	[SerializeField]
	DataCropModel cropModel;
	[SerializeField]
	DataDifficultyModel difficultyModel;
	[SerializeField]
	DataEquipmentDepreciationModel equipmentDepreciationModel;
	[SerializeField]
	DataFarmOwnersModel farmOwnersModel;
	[SerializeField]
	DataFarmsModel farmsModel;
	[SerializeField]
	DataFieldModel fieldModel;
	[SerializeField]
	DataFieldCycleModel fieldCycleModel;
	[SerializeField]
	DataGameOptionModel gameOptionModel;
	[SerializeField]
	DataGrassModel grassModel;
	[SerializeField]
	DataHelpCategoryInformationModel helpCategoryInformationModel;
	[SerializeField]
	DataLandOperationModel landOperationModel;
	[SerializeField]
	DataLandPropertyModel landPropertyModel;
	[SerializeField]
	DataLivestockModel livestockModel;
	[SerializeField]
	DataMoveableObjectModel moveableObjectModel;
	[SerializeField]
	DataPenModel penModel;
	[SerializeField]
	DataPlaySettingsModel playSettingsModel;
	[SerializeField]
	DataProductModel productModel;
	[SerializeField]
	DataSeedsModel seedsModel;
	[SerializeField]
	DataSellLocationModel sellLocationModel;
	[SerializeField]
	DataSettingsModel settingsModel;
	[SerializeField]
	DataShopCategoriesModel shopCategoriesModel;
	[SerializeField]
	DataStorageConversionModel storageConversionModel;
	[SerializeField]
	DataTradingPostModel tradingPostModel;
	[SerializeField]
	DataTransactionPoolModel transactionPoolModel;
	[SerializeField]
	DataVehicleModel vehicleModel;
	[SerializeField]
	DataWeatherEffectModel weatherEffectModel;

	static DataSheet Instance
	{
		get
		{
			// Without the scene manager, the cached asset is unloaded to release it. The next
			// access after the manager exists again reloads the asset from Resources.
			if (TSSceneManager.Instance == null)
			{
				if (instance != null)
				{
					Resources.UnloadAsset(instance);
					instance = null;
				}
				return null;
			}

			if (instance == null)
			{
				// Loads the asset lazily on first access; Resources.Load returns null if no
				// DataSheet asset exists at the path.
				instance = Resources.Load<DataSheet>(C_DATASHEET_RESOURCES_PATH);
			}

			return instance;
		}
	}

	/// <summary>
	/// Every property dereferences Instance, so a call made while TSSceneManager.Instance is null
	/// throws NullReferenceException instead of returning null.
	/// </summary>
	public static DataAttachmentModel AttachmentModel { get { return Instance.attachmentModel; } }
	public static DataCropModel CropModel { get { return Instance.cropModel; } }
	public static DataDifficultyModel DifficultyModel { get { return Instance.difficultyModel; } }
	public static DataEquipmentDepreciationModel EquipmentDepreciationModel { get { return Instance.equipmentDepreciationModel; } }
	public static DataFarmOwnersModel FarmOwnersModel { get { return Instance.farmOwnersModel; } }
	public static DataFarmsModel FarmsModel { get { return Instance.farmsModel; } }
	public static DataFieldModel FieldModel { get { return Instance.fieldModel; } }
	public static DataFieldCycleModel FieldCycleModel { get { return Instance.fieldCycleModel; } }
	public static DataGameOptionModel GameOptionModel { get { return Instance.gameOptionModel; } }
	public static DataGrassModel GrassModel { get { return Instance.grassModel; } }
	public static DataHelpCategoryInformationModel HelpCategoryInformationModel { get { return Instance.helpCategoryInformationModel; } }
	public static DataLandOperationModel LandOperationModel { get { return Instance.landOperationModel; } }
	public static DataLandPropertyModel LandPropertyModel { get { return Instance.landPropertyModel; } }
	public static DataLivestockModel LivestockModel { get { return Instance.livestockModel; } }
	public static DataMoveableObjectModel MoveableObjectModel { get { return Instance.moveableObjectModel; } }
	public static DataPenModel PenModel { get { return Instance.penModel; } }
	public static DataPlaySettingsModel PlaySettingsModel { get { return Instance.playSettingsModel; } }
	public static DataProductModel ProductModel { get { return Instance.productModel; } }
	public static DataSeedsModel SeedsModel { get { return Instance.seedsModel; } }
	public static DataSellLocationModel SellLocationModel { get { return Instance.sellLocationModel; } }
	public static DataSettingsModel SettingsModel { get { return Instance.settingsModel; } }
	public static DataShopCategoriesModel ShopCategoriesModel { get { return Instance.shopCategoriesModel; } }
	public static DataStorageConversionModel StorageConversionModel { get { return Instance.storageConversionModel; } }
	public static DataTradingPostModel TradingPostModel { get { return Instance.tradingPostModel; } }
	public static DataTransactionPoolModel TransactionPoolModel { get { return Instance.transactionPoolModel; } }
	public static DataVehicleModel VehicleModel { get { return Instance.vehicleModel; } }
	public static DataWeatherEffectModel WeatherEffectModel { get { return Instance.weatherEffectModel; } }
}
