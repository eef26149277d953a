/*
 * Drives a shop screen where the player sets up one attachment or vehicle (paint colour, engine
 * torque tier, optional frontloader) and then buys or rents it. One of the two SetData overloads
 * fills the labels, builds the option lists, stores the item with its base price and sale
 * discount, and ends with RefreshPrice. After that, the option widgets call back into RefreshPrice
 * whenever the shown choice changes. Buy and rent can come from the buttons or from Rewired input
 * polled in Update. Both read the same shown options and the totals that RefreshPrice cached, so
 * SetData must run before either is pressed.
 */
using Rewired;
using System.Collections.Generic;
using TMPro;
using FENRIREX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LinqExtensions;

public class ShopItemUpgradeViewController : TSViewController
{

    [SerializeField]
    TextMeshProUGUI textBreadCrumbCategory;
    [SerializeField]
    TextMeshProUGUI textBreadCrumbItem;

    [SerializeField]
    UpgradeSelectOptions colorOptions;
    [SerializeField]
    UpgradeSelectTab frontloader;
    [SerializeField]
    UpgradeSelectTab engine;

    [SerializeField]
    Image imageItem;
    [SerializeField]
    Image imageLogo;

    [SerializeField]
    GameObject frontloaderIconContainer;

    /// <summary>
    /// Price of the first torque tier; the second and third tiers use literal prices of 4000 and
    /// 6000 in the vehicle SetData.
    /// </summary>
    const int priceUpgrade = 2000;


    [SerializeField]
    TextMeshProUGUI priceBaseCostRent;
    [SerializeField]
    TextMeshProUGUI pricePerOperatingHour;
    [SerializeField]
    TextMeshProUGUI pricePerDay;

    [SerializeField]
    TextMeshProUGUI priceBaseCostBuy;


    [SerializeField]
    TextMeshProUGUI priceOptions;
    [SerializeField]
    TextMeshProUGUI textDiscount;
    [SerializeField]
    TextMeshProUGUI totalPriceBuy;
    [SerializeField]
    TextMeshProUGUI totalPriceRent;

    [SerializeField] public Button rentButton;
    [SerializeField] public Button buyButton;

    [SerializeField]
    ReplacerTextElement textElementEnginePower;
    [SerializeField]
    ReplacerImageColorElement imagePaintColor;

    [SerializeField]
    TextMeshProUGUI textOptionsTitle;

    /// <summary>
    /// Item price from the data sheet, kept for the totals in RefreshPrice and for the buy price in
    /// OnBuyButtonPressed.
    /// </summary>
    private int basePrice;
    /// <summary>
    /// Sum of the shown colour, engine and frontloader option prices. Only RefreshPrice writes it,
    /// and the buy handlers reuse it as the upgrade part of the price.
    /// </summary>
    private int totalUpgradePrice;
    /// <summary>
    /// Amount taken off the buy price when the item is the current sale item, otherwise 0; it never
    /// reduces the rent total.
    /// </summary>
    private int discountPrice;

    /// <summary>
    /// Rent start cost is 1% of the price, rounded up: a price of 1,250 gives CeilToInt(12.5) = 13.
    /// </summary>
    private float rentPriceFactor = 0.01f;
    /// <summary>
    /// Sale discount share: a price of 10,000 on sale gives (int)(10,000 * 0.2) = 2,000 off.
    /// </summary>
    private float discordPriceFactor = 0.2f;

    public PlayerGroup playerGroup
    {
        get
        {
            return PlayerGroupManager.PlayerGroup;
        }
    }

    /// <summary>
    /// Item currently shown. Its runtime type, attachment or vehicle, picks the branch in
    /// RefreshPrice and in the buy and rent handlers.
    /// </summary>
    private BaseDataSheetHandle itemData;

    // Start is called before the first frame update
    void Start()
    {
        // Each option widget reports changes back, so the totals, preview colour and engine label
        // stay in step with the shown choice.
        colorOptions.AddListener_OnShownOptionChanged(OnColorOptionChanged);
        engine.AddListener_OnShownOptionChanged(OnTabChanged);
        frontloader.AddListener_OnShownOptionChanged(OnTabChanged);
        // The on-screen buttons and the controller input in Update reach the same handlers, so
        // their guards cover both paths.
        rentButton.onClick.AddListener(() => { OnRentButtonPressed(); });
        buyButton.onClick.AddListener(() => { OnBuyButtonPressed(); });
    }

    /// <summary>
    /// Tints the preview with the newly shown colour, then recomputes the totals, because colours
    /// after the first carry a price.
    /// </summary>
    private void OnColorOptionChanged(ColorOption colorOption, int index)
    {
        imagePaintColor.ReplaceColor(colorOption.ColorPrice.color);
        RefreshPrice();
    }

    /// <summary>
    /// Shared by the engine and frontloader tabs. The engine power label is refreshed on either
    /// change, always from the engine tab's shown torque value.
    /// </summary>
    private void OnTabChanged(PriceOption priceOption, int index)
    {
        RefreshPrice();

        textElementEnginePower.ReplaceText(engine.GetShownOption().option.ToString());
    }

    /// <summary>
    /// Sets up the screen for an attachment. Colour is the only option; the engine and frontloader
    /// tabs and the engine power label are hidden, and RefreshPrice counts only the colour price
    /// for this item type.
    /// </summary>
    public void SetData(string category, DataAttachment dataSheet)
    {
        GUIUtil.SetTextLocalization(textBreadCrumbCategory, DataSheet.ShopCategoriesModel.GetCategoryNameKey(category));
        GUIUtil.SetTextLocalization(textBreadCrumbItem, dataSheet.nameKey);

        itemData = dataSheet;
        GUIUtil.SetTextLocalization(textOptionsTitle, dataSheet.nameKey);

        basePrice = dataSheet.price;
        discountPrice = 0;
        // The discount applies only when this item's identifier equals the economy's current sale
        // item.
        if (dataSheet.identifier == EconomyManager.saleItem)
        {
            discountPrice = (int)(basePrice * discordPriceFactor);
        }
        priceBaseCostBuy.SetText(UnitsUtil.CurrencyToString(dataSheet.price));

        // The total labels set here show the plain base price and rent; the RefreshPrice call at
        // the end overwrites them with option and discount-aware values.
        priceBaseCostRent.SetText(UnitsUtil.CurrencyToString(Mathf.CeilToInt(dataSheet.price * rentPriceFactor)));
        
        totalPriceBuy.SetText(UnitsUtil.CurrencyToString(dataSheet.price));
        totalPriceRent.SetText(UnitsUtil.CurrencyToString(Mathf.CeilToInt(dataSheet.price * rentPriceFactor)));

        pricePerOperatingHour.SetText(UnitsUtil.CurrencyToString(dataSheet.rentalPrice));
        // Daily rate is the hourly rental price times 24; for example, 150 per hour shows 3,600
        // per day.
        pricePerDay.SetText(UnitsUtil.CurrencyToString(dataSheet.rentalPrice * 24));

        //Color options
        textElementEnginePower.gameObject.SetActive(false);
        colorOptions.gameObject.SetActive(true);
        List<Color> colors = dataSheet.GetPossibleColors();
        List<ColorPrice> options = new List<ColorPrice>();
        // The first available colour is free and each further colour costs 1000. For example,
        // three colours give prices 0, 1000, 1000; with no colours the list stays empty.
        if (colors.Count > 0)
        {
            options.Add(new ColorPrice()
            {
                color = colors[0],
                price = 0
            });
            for (int i = 1; i < colors.Count; i++)
            {
                options.Add(new ColorPrice()
                {
                    color = colors[i],
                    price = 1000
                });
            }
        }
        // Index 0 makes the free first colour the initial choice.
        colorOptions.Initialize(options, 0);

        // torqueUpgrade
        textElementEnginePower.ReplaceText("0");
        engine.gameObject.SetActive(false);

        frontloader.gameObject.SetActive(false);

        // Reads the widget's shown option back, so the preview matches what Initialize selected.
        imagePaintColor.ReplaceColor(colorOptions.ShownOption.ColorPrice.color);
        IconResources.LoadIconToImage(imageItem, IconFolderTypes.Attachments, IconSizeTypes.X512, dataSheet.identifier);
        IconResources.LoadIconToImage(imageLogo, IconFolderTypes.Brands, IconSizeTypes.X256, dataSheet.shopBrand);

        // Recomputes the totals with the fresh option state, replacing the plain prices shown
        // above.
        RefreshPrice();
    }

    /// <summary>
    /// Gives default focus to the frontloader tab if it is active, else to the engine tab, else to
    /// the colour list, based on what the last SetData left visible.
    /// </summary>
    public override void ViewWillAppear(bool animated)
    {
        base.ViewDidAppear(animated);
        if (frontloader.gameObject.activeSelf)
        {
            DefaultSelected = frontloader.gameObject;
            return;
        }
        if (engine.gameObject.activeSelf)
        {
            DefaultSelected = engine.gameObject;
            return;
        }
        DefaultSelected = colorOptions.gameObject;
    }

    /// <summary>
    /// Sets up the screen for a vehicle. It uses the same price labels and colour list as the
    /// attachment overload, plus an engine tab with up to three torque tiers and a frontloader tab
    /// when the vehicle allows one.
    /// </summary>
    public void SetData(string category, DataVehicle dataSheet)
    {
        GUIUtil.SetTextLocalization(textBreadCrumbCategory, DataSheet.ShopCategoriesModel.GetCategoryNameKey(category));
        GUIUtil.SetTextLocalization(textBreadCrumbItem, dataSheet.nameKey);

        itemData = dataSheet;

        basePrice = dataSheet.price;
        discountPrice = 0;
        if (dataSheet.identifier == EconomyManager.saleItem)
        {
            discountPrice = (int)(basePrice * discordPriceFactor);
        }

        GUIUtil.SetTextLocalization(textOptionsTitle, dataSheet.nameKey);
        priceBaseCostBuy.SetText(UnitsUtil.CurrencyToString(dataSheet.price));

        priceBaseCostRent.SetText(UnitsUtil.CurrencyToString(Mathf.CeilToInt(dataSheet.price * rentPriceFactor)));

        totalPriceBuy.SetText(UnitsUtil.CurrencyToString(dataSheet.price));
        totalPriceRent.SetText(UnitsUtil.CurrencyToString(Mathf.CeilToInt(dataSheet.price * rentPriceFactor)));

        pricePerOperatingHour.SetText(UnitsUtil.CurrencyToString(dataSheet.rentalPrice));
        pricePerDay.SetText(UnitsUtil.CurrencyToString(dataSheet.rentalPrice * 24));

        //Color options
        colorOptions.gameObject.SetActive(true);
        List<Color> colors = dataSheet.GetPossibleColors();
        List<ColorPrice> colorOption = new List<ColorPrice>();
        if (colors.Count > 0)
        {
            colorOption.Add(new ColorPrice()
            {
                color = colors[0],
                price = 0
            });
            for (int i = 1; i < colors.Count; i++)
            {
                colorOption.Add( new ColorPrice()
                {
                    color = colors[i],
                    price = 1000
                });
            }
        }
        colorOptions.Initialize(colorOption, 0);

        // torqueUpgrade
        engine.gameObject.SetActive(true);

        List<PriceOption> engineOptions = new();
        // Option 0 is the unmodified engine at no cost and is always first, so index 0 in
        // Initialize means no upgrade.
        engineOptions.Add(new PriceOption()
        {
            text = "0",
            option = 0,
            price = 0
        });

        textElementEnginePower.ReplaceText(engineOptions[0].option.ToString());

        // A tier is offered only when its torque value is positive. For example, torque values 10,
        // 0 and 25 give options 0, 10 and 25, priced 0, 2000 and 6000.
        if (dataSheet.torqueUpgrade1 > 0)
        {
            engineOptions.Add(new PriceOption()
            {
                text = dataSheet.torqueUpgrade1.ToString(),
                option = dataSheet.torqueUpgrade1,
                price = priceUpgrade
            });
        }

        if (dataSheet.torqueUpgrade2 > 0)
        {

            engineOptions.Add(new PriceOption()
            {
                text = dataSheet.torqueUpgrade2.ToString(),
                option = dataSheet.torqueUpgrade2,
                price = 4000
            });
        }

        if (dataSheet.torqueUpgrade3 > 0)
        {

                engineOptions.Add(new PriceOption()
            {
                text = dataSheet.torqueUpgrade3.ToString(),
                option = dataSheet.torqueUpgrade3,
                price = 6000
            });
        }

        engine.Initialize("shop_itemoptions_engine", engineOptions, 0);
        // The engine tab and power label are shown only when at least one paid tier was added
        // beyond the free default.
        engine.gameObject.SetActive(engineOptions.Count > 1);
        textElementEnginePower.gameObject.SetActive(engineOptions.Count > 1);

        // frontloader
        bool canHaveFrontloader = dataSheet.canHaveFrontloader;
        // The frontloader choice is a no/yes pair. The yes entry adds 2500 to the options price,
        // and the buy and rent handlers detect it by its text key.
        if (canHaveFrontloader)
        {
            List<PriceOption> frontloaderOptions = new();
            frontloaderOptions.Add(new PriceOption()
            {
                text = "action_uino",
                option = 0,
                price = 0
            });

            frontloaderOptions.Add(new PriceOption()
            {
                text = "action_uiyes",
                option = 2500,
                price = 2500
            });
            // When the vehicle cannot take a frontloader, the tab is not reinitialized and is
            // hidden. RefreshPrice then skips its price by checking the same data sheet flag.
            frontloader.Initialize("shop_itemoptions_frontexcavator", frontloaderOptions, 0);
        }

        frontloader.gameObject.SetActive(canHaveFrontloader);
        imagePaintColor.ReplaceColor(colorOptions.ShownOption.ColorPrice.color);
        IconResources.LoadIconToImage(imageItem, IconFolderTypes.Vehicles, IconSizeTypes.X512, dataSheet.identifier);
        IconResources.LoadIconToImage(imageLogo, IconFolderTypes.Brands, IconSizeTypes.X256, dataSheet.shopBrand);

        RefreshPrice();
    }

    /// <summary>
    /// Options total is the engine, frontloader and colour option prices. Buy shows base minus
    /// discount plus options; rent shows 1% of base plus options, rounded up, without the discount.
    /// Example: base 10,000 on sale (discount 2,000), first engine tier 2000 and a second colour
    /// 1000 give options 3,000, buy 11,000 and rent CeilToInt(130) = 130.
    /// </summary>
    public void RefreshPrice()
    {
        // Attachments have no engine or frontloader cost. For vehicles each price comes from the
        // tab's shown option, and the frontloader counts only when the vehicle allows one.
        int engineOptionPrice = itemData is DataAttachment ? 0 : (int)engine.ShownOption.price;
        int frontLoaderPrice = itemData is DataAttachment || !(itemData as DataVehicle).canHaveFrontloader ? 0 : (int)frontloader.ShownOption.price;
        // The icon container may be unassigned in the scene. When it is present, it shows only
        // while a priced frontloader option is selected.
        if (frontloaderIconContainer != null)
        {
            frontloaderIconContainer.SetActive(frontLoaderPrice != 0);
        }
        
        totalUpgradePrice = engineOptionPrice + frontLoaderPrice + (int)colorOptions.ShownOption.ColorPrice.price;
        // The options and discount labels get plain integer text, unlike the currency-formatted
        // totals.
        priceOptions.SetText(totalUpgradePrice.ToString());
        textDiscount.SetText(discountPrice.ToString());
        totalPriceBuy.SetText(UnitsUtil.CurrencyToString(basePrice - discountPrice + totalUpgradePrice));
        totalPriceRent.SetText(UnitsUtil.CurrencyToString(Mathf.CeilToInt((basePrice + totalUpgradePrice) * rentPriceFactor)));
    }

    /// <summary>
    /// Controller input: submit buys and the X button rents. Nothing happens while there is no
    /// primary player.
    /// </summary>
    private void Update()
    {
        if (PlayerInput == null)
        {

            return;
        }

        if (PlayerInput.GetButtonDown("UISubmit"))
        {
            OnBuyButtonPressed();
        } else if (PlayerInput.GetButtonDown("UI_X"))
        {
            OnRentButtonPressed();
        }
    }

    /// <summary>
    /// Rents the shown item. It does nothing during a navigation transition or while a popup is
    /// shown, and it refuses once a setting-driven cap on rented vehicles and attachments combined
    /// is reached. A non-null object from the manager counts as success and gets the chosen colour,
    /// plus the engine tier for vehicles. A null object brings up the no-money message.
    /// </summary>
    public void OnRentButtonPressed()
    {
        if (NavigationController.IsInTransition)
        {
            return;
        }

        if (TSPopup.IsShowingPopup())
        {
            return;
        }


        int capRent = DataSheet.SettingsModel.GetById("player_equipment_rentcap").GetIntValue();

        // Example: with a cap of 3, two rented vehicles plus one rented attachment block any
        // further rental.
        if (Equipment.GetPlayerOwnedVehicles().WhereSafeList(i => i.PlayerVehicleData.isRented).Count + Equipment.GetPlayerOwnedAttachments().WhereSafeList(i => i.playerAttachmentData.isRented).Count >= capRent)
        {
            TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Low, "vehicle_get_capreached_title", "vehicle_get_capreached_description");
            return;
        }

        if (itemData is DataAttachment)
        {
            DataAttachment dataSheet = itemData as DataAttachment;

            // The new object needs a free shop spawn point; without one, a no-space popup is shown
            // and nothing is rented.
            EquipmentSpawnPoint spawnPoint = equipmentSpawnPointManager.GetShopSpawnPointHolder().GetEmptySpawnPoint();

            if (spawnPoint != null)
            {
                Transform empty = spawnPoint.transform;
                VehicleAttachment equipment = equipmentManager.RentAttachment(dataSheet.identifier, empty);
                if (equipment != null)
                {
                    equipment.SetPaintColorUpgrade(colorOptions.ShownOption.ColorPrice.color);
                    // The save flag is set before HideOptionsMenu, so it is already in place when
                    // the menu hides.
                    InGameGUIManager.Instance.GetIngameOptionsNavigationController().shouldSaveOnHide = true;
                    InGameGUIManager.Instance.HideOptionsMenu();
                   
                }
                else
                {
                    TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Low, "attachment_rent_nomoney_title", "attachment_rent_nomoney_message");

                }
            }
            else
            {
                Debug.Log("No more spots left!");
                TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Low, "vehicle_buy_no_empty_spot_title", "vehicle_buy_no_empty_spot_message");
            }
        }
        else if (itemData is DataVehicle)
        {
            DataVehicle dataSheet = itemData as DataVehicle;


            List<PlayerVehicle> vehicles = Equipment.GetPlayerOwnedVehicles();
            // Only one vehicle of each type may be owned or rented, so a matching type identifier
            // stops the rental before any spawn point is looked up.
            if(vehicles.AnySafe(i => i.typeIdentifier == dataSheet.identifier))
            {
                TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Low, "vehicle_buy_alreadyowned_title", "vehicle_buy_alreadyowned_description");
                return;
            }

            EquipmentSpawnPoint spawnPoint = equipmentSpawnPointManager.GetShopSpawnPointHolder().GetEmptySpawnPoint();

            if (spawnPoint != null)
            {
                Transform empty = spawnPoint.transform;

                

                bool frontloader = false;

                // The frontloader is requested only when the shown option is the yes entry,
                // matched by its text key.
                if (this.frontloader.ShownOption.text == "action_uiyes")
                {
                    frontloader = true;
                }
                PlayerVehicle equipment = equipmentManager.RentVehicle(dataSheet.identifier, empty, frontloader);
                if (equipment != null)
                {
                    equipment.SetEngineUpgrade(engine.ShownOption.option);
                    equipment.SetPaintColorUpgrade(colorOptions.ShownOption.ColorPrice.color);
                    InGameGUIManager.Instance.GetIngameOptionsNavigationController().shouldSaveOnHide = true;
                    InGameGUIManager.Instance.HideOptionsMenu();
                   
                }
                else
                {
                    TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Low, "vehicle_rent_nomoney_title", "vehicle_rent_nomoney_message");

                }
            }
            else
            {
                Debug.Log("No more spots left!");
                TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Low, "vehicle_buy_no_empty_spot_title", "vehicle_buy_no_empty_spot_message");
            }
        }
    }

    /// <summary>
    /// Buys the shown item for base minus discount plus the options total cached by RefreshPrice.
    /// The checks run in order: transition and popup guards, the duplicate vehicle check,
    /// affordability, then a free spawn point. Only after all of them is the money taken and the
    /// object created, so a failed check costs nothing.
    /// </summary>
    public void OnBuyButtonPressed()
    {
        if (NavigationController.IsInTransition)
        {
            return;
        }

        if (TSPopup.IsShowingPopup())
        {
            return;
        }

        if (itemData is DataAttachment)
        {
            DataAttachment dataSheet = itemData as DataAttachment;

            int BuyPrice = basePrice - discountPrice + totalUpgradePrice;

            if (PlayerEconomyManager.CanPurchaseForPrice(BuyPrice))
            {
                EquipmentSpawnPoint spawnPoint = equipmentSpawnPointManager.GetShopSpawnPointHolder().GetEmptySpawnPoint();

                if (spawnPoint != null)
                {
                    Transform empty = spawnPoint.transform;

                    // Payment is taken before CreateAttachment runs; a null result skips only the
                    // colour and menu steps.
                    PlayerEconomyManager.PerformPurchase(BuyPrice, PlayerTransactionType.NewEquipment, false);
                    VehicleAttachment equipment = equipmentManager.CreateAttachment(dataSheet.identifier, empty, true, false, true,  null);
                    if (equipment != null)
                    {
                        equipment.SetPaintColorUpgrade(colorOptions.ShownOption.ColorPrice.color);
                        InGameGUIManager.Instance.GetIngameOptionsNavigationController().shouldSaveOnHide = true;
                        InGameGUIManager.Instance.HideOptionsMenu();
                    }
                }
                else
                {
                    Debug.Log("No more spots left!");
                    TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Low, "vehicle_buy_no_empty_spot_title", "vehicle_buy_no_empty_spot_message");
                }
            }
            else
            {
                TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Low, "attachment_buy_nomoney_title", "attachment_buy_nomoney_message");
            }
        }
        else if (itemData is DataVehicle)
        {
            DataVehicle dataSheet = itemData as DataVehicle;

            int BuyPrice = basePrice - discountPrice + totalUpgradePrice;
            List<PlayerVehicle> vehicles = Equipment.GetPlayerOwnedVehicles();

            // The duplicate-type check comes before the money check, so owning this vehicle type
            // always shows the already-owned message.
            if (vehicles.AnySafe(i => i.typeIdentifier == dataSheet.identifier))
            {
                TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Low, "vehicle_buy_alreadyowned_title", "vehicle_buy_alreadyowned_description");
                return;
            }

            if (PlayerEconomyManager.CanPurchaseForPrice(BuyPrice))
            {
                EquipmentSpawnPoint spawnPoint = equipmentSpawnPointManager.GetShopSpawnPointHolder().GetEmptySpawnPoint();

                if (spawnPoint != null)
                {
                    Transform empty = spawnPoint.transform;

                    // As with attachments, the purchase is performed before CreateVehicle, and the
                    // frontloader flag is derived afterwards from the shown tab option.
                    PlayerEconomyManager.PerformPurchase(BuyPrice, PlayerTransactionType.NewEquipment, false);
                    bool frontloader = false;

                    if (this.frontloader.ShownOption.text == "action_uiyes")
                    {
                        frontloader = true;
                    }

                    PlayerVehicle equipment = equipmentManager.CreateVehicle(dataSheet.identifier, empty, true, false, frontloader, true);
                    if (equipment != null)
                    {
                        equipment.SetEngineUpgrade(engine.ShownOption.option);
                        equipment.SetPaintColorUpgrade(colorOptions.ShownOption.ColorPrice.color);
                        InGameGUIManager.Instance.GetIngameOptionsNavigationController().shouldSaveOnHide = true;
                        InGameGUIManager.Instance.HideOptionsMenu();
                    }
                }
                else
                {
                    Debug.Log("No more spots left!");
                    TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Low, "vehicle_buy_no_empty_spot_title", "vehicle_buy_no_empty_spot_message");
                }
            }
            else
            {
                TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Low, "vehicle_buy_nomoney_title", "vehicle_buy_nomoney_message");
            }

        }
    }

    /// <summary>
    /// Primary Rewired player, fetched on each access; it can be null, which Update checks.
    /// </summary>
    private Player PlayerInput
    {
        get
        {
            return TSInput.TSInputManager.Instance.GetPrimaryPlayer();
        }
    }

    /// <summary>
    /// Singleton shortcuts. Equipment and equipmentManager both return EquipmentManager.Instance.
    /// </summary>
    PlayerEconomyManager PlayerEconomyManager
    {
        get
        {
            return PlayerEconomyManager.Instance;
        }
    }

    EquipmentManager equipmentManager
    {
        get
        {
            return EquipmentManager.Instance;
        }
    }
    EquipmentSpawnPointManager equipmentSpawnPointManager
    {
        get
        {
            return EquipmentSpawnPointManager.Instance;
        }
    }
    SaveGameDataManager saveGameManager
    {
        get
        {
            return SaveGameDataManager.Instance;
        }
    }

    EconomyManager EconomyManager
    {
        get
        {
            return EconomyManager.Instance;
        }
    }

    EquipmentManager Equipment
    {
        get
        {
            return EquipmentManager.Instance;
        }
    }
}
