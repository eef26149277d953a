/// <summary>
/// Pairs a data-sheet handle with a category name; both are set in the constructor.
/// </summary>
public class ShopCategoryItemData
{
    public BaseDataSheetHandle data;
    public string category;

    public ShopCategoryItemData(BaseDataSheetHandle data, string category)
    {
        this.data = data;
        this.category = category;
    }
}
