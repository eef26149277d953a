/// <summary>
/// Stored as a byte; GrassMowed and Hay carry no Identifier, unlike the other crops.
/// </summary>
public enum FieldCropType : byte
{
	None = 0x00,

	[Identifier("SEED_WHEAT")]
	Wheat = 0x01,
	[Identifier("SEED_BARLEY")]
	Barley = 0x02,
	[Identifier("SEED_RYE")]
	Rye = 0x03,
	[Identifier("SEED_CANOLA")]
	Canola = 0x04,
	[Identifier("SEED_CORN")]
	Maize = 0x05,
	[Identifier("SEED_GRASS")]
	Grass = 0x06,
	GrassMowed = 0x07,
	Hay = 0x08
}
