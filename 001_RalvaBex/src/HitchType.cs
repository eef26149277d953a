/// <summary>
/// Hitch kinds. ThreePointHitchCategory1 aliases ThreePoint, so both are 2, and ThreePointSmall
/// follows as 3.
/// </summary>
public enum HitchType
{
	None,
	TowBar,
	ThreePoint,
	ThreePointHitchCategory1 = ThreePoint,
	ThreePointSmall,
	ThreePointHarvester,
	FrontLoader
}
