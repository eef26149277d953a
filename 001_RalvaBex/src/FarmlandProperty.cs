/// <summary>
/// Five farmland properties. Plowed is zero, and there is no None member.
/// </summary>
public enum FarmlandProperty
{
	Plowed,
	Cultivated,
	Noninfested,
	Watered,
	Nutrated
}
