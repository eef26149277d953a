/// <summary>
/// None is 0, so an unset hitch type reads as None.
/// </summary>
public enum HitchType
{
	None,
	TowBar,
	ThreePoint,
	ThreePointSmall,
	ThreePointHarvester,
	FrontLoader, ThreePointHitchCategory1
}
