/// <summary>
/// Three field quality bands, Low, Medium and High, with values 0 to 2.
/// </summary>
public enum FieldQualityRange
{
	Low,
	Medium,
	High
}
