/// <summary>
/// The farm supplies sold in the shop; each is the shop category named by its identifier.
/// </summary>
public enum SuppliesType
{
    [Identifier("SHP_Seeds")]
    Seeds,
    [Identifier("SHP_Insecticide")]
    Insecticide,
    [Identifier("SHP_Fertilizer")]
    Fertilizer,
    [Identifier("SHP_Feed")]
    Feed
}
