/*
 * Holds one livestock type's data-sheet row. When import completes, the raw animal-type name
 * becomes an AnimalType, and the buy and sell ranges, written as "min-max" text, become
 * two-element int arrays.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataLivestock", fileName = "New DataLivestock")]
public class DataLivestock : BaseDataSheetHandle
{
    /// <summary>
    /// The keys are derived from detailsKey, for example "Cow" gives "Cow_description" and
    /// "Cow_name".
    /// </summary>
    public string descriptionKey { get { return detailsKey + "_description"; } }
    public string nameKey { get { return detailsKey + "_name"; } }


    [SerializeField]
    private string detailsKey;
    public AnimalType Type;
    private string animalType;
    public float waterConsumption;
    public float foodConsumption;
    public float manureProduction;
    public float slurryProduction;
    public float produceProduction;
    public int animalCapacity;
    public int producePrice;
    public int[] buyPriceRange;
    public int[] sellPriceRange;
    private string animalBuyPriceRange;
    private string animalSellPriceRange;
    public float initialHealth;
    public float maxHealth;
    public float decreaseHealthRate;
    public float increaseHealthRate;
    public int hoursToDie;

    public override void OnDatasheetImportComplete()
    {
        // Enum.Parse throws for a name that is not an AnimalType member, so a bad row fails the
        // import here.
        Type = (AnimalType)System.Enum.Parse(typeof(AnimalType), animalType);

        // A range such as "150-300" splits on the hyphen into [150, 300]. Index 0 is the low bound
        // and index 1 the high bound, and int.Parse throws on non-numeric parts.
        string[] buyPrices = animalBuyPriceRange.Split('-');
        string[] sellPrices = animalSellPriceRange.Split('-');

        buyPriceRange = new int[] { int.Parse(buyPrices[0]), int.Parse(buyPrices[1]) };
        sellPriceRange = new int[] { int.Parse(sellPrices[0]), int.Parse(sellPrices[1]) };
    }
}
