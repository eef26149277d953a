/// <summary>
/// Four index members whose values skip 2: INDEX_2 is 3 and INDEX_3 is 4.
/// </summary>
public enum ETerrainUtilsToSet
{
	INDEX_0,
	INDEX_1,
	INDEX_2 = 3,
	INDEX_3 = 4
}
