/// <summary>
/// Price indicator states. None comes last, so the default value is Positive.
/// </summary>
public enum PriceIndicatorState
{
	Positive,
	Negative,
	SpecialDeal,
	None
}
