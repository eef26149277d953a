/// <summary>
/// Selects whether an operation covers trees, grass, or both.
/// </summary>
public enum ETreeOperationMode
{
	TREES_ONLY,
	GRASS_ONLY,
	BOTH
}
