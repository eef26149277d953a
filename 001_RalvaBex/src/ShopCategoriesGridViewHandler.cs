using UnityEngine;

/// <summary>
/// The shop's categories grid; submit on the highlighted category sends "Category Selected" with
/// the category's identifier.
/// </summary>
public class ShopCategoriesGridViewHandler : SelectableGridViewHandler<ShopCategoriesGridViewCell, DataShopCategories> {
    public const string MESSAGE_CATEGORY_SELECTED = "Category Selected";

    private void Update() {
        // A submit meant for a popup must not also open a category.
        if (TSPopup.IsShowingPopup()) {
            return;
        }

        if (player.GetButtonDown("UISubmit") && GetSelectedCell() != null) {
            TriggerOnSendMessage(MESSAGE_CATEGORY_SELECTED, GetSelectedCell().data.identifier);
        }
    }
}
