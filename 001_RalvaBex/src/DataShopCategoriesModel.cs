/*
 * Groups every vehicle, attachment and livestock row into shop categories, keyed by category
 * string, and resolves category name keys by id.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataShopCategoriesModel", fileName = "New DataShopCategoriesModel")]
public class DataShopCategoriesModel : BaseDataSheetModel<DataShopCategories>
{
    /// <summary>
    /// The dictionary is built on first access and then cached, so rows added to the source models
    /// later are not picked up. Within each category, vehicles come first, then attachments, then
    /// livestock, each in data order. Every livestock row goes under the fixed "SHP_Livestock" key.
    /// </summary>
    public Dictionary<string, List<ShopCategoryItemData>> categoryItems
    {
        get
        {
            if (_categoryItems == null)
            {
                _categoryItems = new Dictionary<string, List<ShopCategoryItemData>>();

                foreach (var vehicle in DataSheet.VehicleModel.data)
                {
                    AddDictionaryItem(vehicle.shopCategory, vehicle);
                }

                foreach (var attachment in DataSheet.AttachmentModel.data)
                {
                    AddDictionaryItem(attachment.shopCategory, attachment);
                }

                foreach (var animal in DataSheet.LivestockModel.data)
                {
                    AddDictionaryItem("SHP_Livestock", animal);
                }
            }

            return _categoryItems;
        }
    }

    /// <summary>
    /// Adds a dictionary item.
    /// </summary>
    private void AddDictionaryItem(string category, BaseDataSheetHandle data)
    {
        // Rows with no category are skipped and appear under no key.
        if (string.IsNullOrEmpty(category))
        {
            return;
        }

        List<ShopCategoryItemData> dictionaryItems;

        // The first item of a category creates that category's list, and later items append to it.
        if (!_categoryItems.TryGetValue(category, out dictionaryItems))
        {
            dictionaryItems = new List<ShopCategoryItemData>();

            _categoryItems.Add(category, dictionaryItems);
        }

        dictionaryItems.Add(new ShopCategoryItemData(data, category));
    }

    /// <summary>
    /// An unknown identifier gives an empty string, not null.
    /// </summary>
    public string GetCategoryNameKey(string identifier)
    {
        var category = GetById(identifier);

        if (category != null)
        {
            return category.categoryKey;
        }

        return string.Empty;
    }

    private Dictionary<string, List<ShopCategoryItemData>> _categoryItems;
}
