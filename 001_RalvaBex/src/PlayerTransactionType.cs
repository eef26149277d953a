/// <summary>
/// Categories a player transaction can fall under, from new equipment through to Other.
/// </summary>
public enum PlayerTransactionType
{
	NewEquipment,
	SoldEquipment,
	EquipmentMaintenance,
	EquipmentRent,
	FuelCost,
	NewLivestock,
	SoldLivestock,
	LivestockUpkeep,
	NewFields,
	FarmingMaterials,
	HiredWorkers,
	LoanInterest,
	Job,
	Other
}
