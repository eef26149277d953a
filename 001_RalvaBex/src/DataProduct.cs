using UnityEngine;

/// <summary>
/// Product row with liter pricing and storage sizing.
/// </summary>
[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataProduct", fileName = "New DataProduct")]
public class DataProduct : BaseDataSheetHandle
{
    public string productName;
    public int defaultLiterPrice;
    public int minLiterPrice;
    public int maxLiterPrice;
    public int maxSalePrice;
    public float density;
    public int unitsPerLiter;
    /// <summary>
    /// Hidden since I don't want it to be visible in the datasheet, as it
    /// will have to be inputted for each datasheet...
    /// </summary>
    [HideInInspector]
    public int capacity;

    /// <summary>
    /// Hidden since I don't want it to be visible in the datasheet, as it
    /// will have to be inputted for each datasheet...
    /// </summary>
    [HideInInspector]
    public int capacityUsage;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataProduct"/> class.
    /// </summary>
    /// <param name="productName">Name of the product.</param>
    /// <param name="defaultLiterPrice">The default price per liter.</param>
    /// <param name="capacity">The capacity of the storages.</param>
    /// <param name="capacityUsage">The size of the product.
    /// capaciyUsage / capacity = total storage amount.</param>
    /// <param name="minLiterPrice">The minimum amount of money, that this product
    /// could be sold for per liter.</param>
    /// <param name="maxLiterPrice">The maximum amount of money, that this product
    /// could be sold for per liter.</param>
    /// <param name="maxSalePrice">The maximum amount of money, that a trader could
    /// buy your products for.</param>
    /// <param name="density">The density of this product.</param>
    public DataProduct(string productName, int defaultLiterPrice, int capacity, int capacityUsage, int minLiterPrice, int maxLiterPrice, int maxSalePrice, int density)
    {
        this.productName = productName;
        this.defaultLiterPrice = defaultLiterPrice;
        this.capacity = capacity;
        this.capacityUsage = capacityUsage;
        this.minLiterPrice = minLiterPrice;
        this.maxLiterPrice = maxLiterPrice;
        this.maxSalePrice = maxSalePrice;
        // The int density is widened to the float field. The unitsPerLiter column is not set by
        // this constructor.
        this.density = density;
    }
}
