/// <summary>
/// Icon sizes whose numeric values match their names, from 16 up to 648.
/// </summary>
public enum IconSizeTypes
{
	X16 = 16,
	X32 = 32,
	X64 = 64,
	X128 = 128,
	X256 = 256,
	X512 = 512,

	X648 = 648
}
