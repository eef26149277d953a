/// <summary>
/// Fifteen storable goods, each marked with an Identifier attribute that carries a PROD_ key.
/// Pesticide carries the plural PROD_PESTICIDES, so a key is not always its member name in upper
/// case.
/// </summary>
public enum FarmStorageType
{
	[Identifier("PROD_SEEDS")]
	Seeds,
	[Identifier("PROD_WHEAT")]
	Wheat,
	[Identifier("PROD_BARLEY")]
	Barley,
	[Identifier("PROD_RYE")]
	Rye,
	[Identifier("PROD_CANOLA")]
	Canola,
	[Identifier("PROD_CORN")]
	Corn,
	[Identifier("PROD_GRASS")]
	Grass,
	[Identifier("PROD_FERTILIZER")]
	Fertilizer,
	[Identifier("PROD_PESTICIDES")]
	Pesticide,
	[Identifier("PROD_WATER")]
	Water,
	[Identifier("PROD_FOOD")]
	Food,
	[Identifier("PROD_MANURE")]
	Manure,
	[Identifier("PROD_SLURRY")]
	Slurry,
	[Identifier("PROD_HAY")]
	Hay,
	[Identifier("PROD_STRAW")]
	Straw
}
