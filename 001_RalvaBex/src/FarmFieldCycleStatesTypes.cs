/// <summary>
/// Six field cycle states. None is zero, so it is the default.
/// </summary>
public enum FarmFieldCycleStatesTypes
{
	None,
	Clear,
	Harvest,
	Plow,
	Cultivate,
	Growth
}
