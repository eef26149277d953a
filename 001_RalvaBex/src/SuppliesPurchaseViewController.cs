/*
 * Runs the purchase dialog for one kind of farm supply. SetData must be called first: it needs the
 * player's farm group, reads that group's supplies data, loads the per-piece price and texts for
 * the chosen type, and caps the amount picker from current money. The picker's change event
 * updates the cost label. Buy or Cancel can come from the buttons or from the primary player's
 * UISubmit and UICancel. Buy adds the amount to the supplies data and charges the player; Cancel
 * just closes the dialog.
 */
using Rewired;
using TMPro;
using FENRIREX;
using TSInput;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using IdentifierExtensions;

public class SuppliesPurchaseViewController : TSViewController
{
    #region Private Fields
    [SerializeField]
    private PurchaseAmountValuePicker amountValuePicker;
    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private Button buyButton;

    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI costText;
    [SerializeField]
    private TextMeshProUGUI descriptionText;
    [SerializeField]
    private Image purchasingItem;

    private SuppliesType suppliesType;
    private SuppliesData suppliesData;

    private float pricePerPiece;
    #endregion
    #region Private Properties
    private Player PlayerInput
    {
        get { return SingleSceneSingleton<TSInputManager>.Instance.GetPrimaryPlayer(); }
    }
    private PlayerEconomyManager EconomyManager
    {
        get { return SingleSceneSingleton<PlayerEconomyManager>.Instance; }
    }
    private FarmGroupsManager FarmGroupManager
    {
        get { return SingleSceneSingleton<FarmGroupsManager>.Instance; }
    }
    #endregion

    #region Initialization
    /// <summary>
    /// Both buttons call the same handlers as the controller input in Update.
    /// </summary>
    private void Start()
    {
        cancelButton.onClick.AddListener(() => OnCancelPressed());
        buyButton.onClick.AddListener(() => OnBuyPressed());
    }

    public bool SetData(SuppliesType suppliesType)
    {
        FarmGroup farmGroup = FarmGroupManager.GetPlayerFarmGroup();
        if(farmGroup == null)
        {
            // Without a farm group there is nothing to stock, so a popup is shown and false tells
            // the caller the dialog was not set up.
            TSPopup.PushOkeButtonMessageLocalized( TSPopupPriority.Normal, "farm_cant_do_this_yet_title", "farm_cant_do_this_yet_message" );
            return false;
        }

        this.suppliesType = suppliesType;
        this.suppliesData = farmGroup.GetSuppliesData();

        switch(suppliesType)
        {
            case SuppliesType.Fertilizer:
                pricePerPiece = DataSheet.SettingsModel.GetById("shopprice_fertilizer").GetFloatValue();
                GUIUtil.SetTextLocalization( titleText, "shop_category_fertilizer_title" );
                GUIUtil.SetTextLocalization( descriptionText, "shop_category_fertilizer_description" );
                break;
            case SuppliesType.Insecticide:
                pricePerPiece = DataSheet.SettingsModel.GetById("shopprice_insecticide").GetFloatValue();
                GUIUtil.SetTextLocalization( titleText, "shop_category_insecticide_title" );
                GUIUtil.SetTextLocalization( descriptionText, "shop_category_insecticide_description" );
                break;
            case SuppliesType.Seeds:                    
                pricePerPiece = DataSheet.SettingsModel.GetById("shopprice_seeds").GetFloatValue();
                GUIUtil.SetTextLocalization( titleText, "shop_category_seeds_title" );
                GUIUtil.SetTextLocalization( descriptionText, "shop_category_seeds_description" );
                break;
            case SuppliesType.Feed:
                pricePerPiece = DataSheet.SettingsModel.GetById("shopprice_feed").GetFloatValue();
                GUIUtil.SetTextLocalization( titleText, "shop_category_feed_title" );
                GUIUtil.SetTextLocalization( descriptionText, "shop_category_feed_description" );
                break;
        }

        // Reset so a reopened dialog does not show the previous cost before the picker reports a
        // value.
        costText.SetText("0");

        // A price of zero would divide by zero, so a free item leaves the picker cap at
        // int.MaxValue. Otherwise the cap is money divided by price, rounded down. For example, 105
        // money at 10 per piece gives 10.
        int maxValue = int.MaxValue;
        if (pricePerPiece != 0)
            maxValue = Mathf.FloorToInt(EconomyManager.data.GetMoneyAmount() / pricePerPiece);

        amountValuePicker.Initialize(suppliesType, suppliesData, maxValue);
        amountValuePicker.AddListener_OnValueChanged(OnAmountValuePickerChanged);

        var identifier = suppliesType.GetIdentifier();
        var data = DataSheet.ShopCategoriesModel.GetById(identifier);
        // Loads the category icon from the ShopCategories entry whose id comes from the supplies
        // type.
        IconResources.LoadIconToImage(purchasingItem, IconFolderTypes.ShopCategories, IconSizeTypes.X256, data.icon);

        return true;
    }
    #endregion

    #region TSAppState Functions
    private void Update()
    {
        if (PlayerInput == null)
            return;

        // Submit is checked first, so a frame with both buttons down buys rather than cancels.
        if (PlayerInput.GetButtonDown("UISubmit"))
            OnBuyPressed();
        else if (PlayerInput.GetButtonDown("UICancel"))
            OnCancelPressed();
    }

    /// <summary>
    /// This will be called whenever the view becomes the top view controller and will stay active.
    /// </summary>
    public override void OnViewEnabled()
    {
        base.OnViewEnabled();
    }

    #endregion

    #region Event Callback Functions

    private void OnAmountValuePickerChanged(int amount)
    {
        // Prices only the amount above the picker's minValue, rounded up. For example, amount 5,
        // minValue 2 and price 2.5 give 3 × 2.5 = 7.5, shown as 8.
        var cost = Mathf.CeilToInt((amount - amountValuePicker.minValue) * pricePerPiece);
        costText.SetText(cost.ToString());
    }

    private void OnCancelPressed()
    {
        NavigationController.PopViewController(true);
    }

    private void OnBuyPressed()
    {
        // A zero amount skips the purchase but still closes the dialog below, acting like Cancel.
        if (amountValuePicker.CurrentValue > 0)
        {
            switch (suppliesType)
            {
                case SuppliesType.Fertilizer:
                    suppliesData.fertilizer += amountValuePicker.CurrentValue;
                    // The whole amount is charged at pricePerPiece and rounded up to whole money,
                    // so 3 pieces at 2.5 cost 8.
                    EconomyManager.PerformPurchase(Mathf.CeilToInt(amountValuePicker.CurrentValue * pricePerPiece), PlayerTransactionType.FarmingMaterials);
                    break;
                case SuppliesType.Insecticide:
                    suppliesData.pesticides += amountValuePicker.CurrentValue;
                    EconomyManager.PerformPurchase(Mathf.CeilToInt(amountValuePicker.CurrentValue * pricePerPiece), PlayerTransactionType.FarmingMaterials);
                    break;
                case SuppliesType.Seeds:
                    suppliesData.seeds += amountValuePicker.CurrentValue;
                    EconomyManager.PerformPurchase(Mathf.CeilToInt(amountValuePicker.CurrentValue * pricePerPiece), PlayerTransactionType.FarmingMaterials);
                    break;
                case SuppliesType.Feed:
                    suppliesData.animalFood += amountValuePicker.CurrentValue;
                    // Feed is booked as livestock upkeep; the other three types as farming
                    // materials.
                    EconomyManager.PerformPurchase(Mathf.CeilToInt(amountValuePicker.CurrentValue * pricePerPiece), PlayerTransactionType.LivestockUpkeep);
                    break;
            }

            // Writes the updated supplies back to the farm group so the purchase takes effect.
            FarmGroupManager.GetPlayerFarmGroup().SetSuppliesData(suppliesData);

            if (SingleSceneSingleton<InGameGUIManager>.Exists)
            {
                // Marks the in-game options to be saved when they close, only when the in-game GUI
                // exists.
                SingleSceneSingleton<InGameGUIManager>.Instance.GetIngameOptionsNavigationController().shouldSaveOnHide = true;
            }
        }
        NavigationController.PopViewController(true);
    }
    #endregion
}
