/// <summary>
/// Farmland operations: None as the default, or Fill.
/// </summary>
public enum FarmlandOps
{
	None,
	Fill
}
