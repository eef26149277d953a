/*
 * Builds a market of trading posts, each holding price-reduced copies of the product sheet's rows,
 * and advances it every frame by the in-game hours elapsed. Awake hooks the save callbacks. Start
 * waits for farm groups, play settings and difficulty data, and only then registers the save
 * handler, so the price decrease is known before either load callback runs Initialize. On a saved
 * load, the posts are rebuilt from the sheets and saved state is then laid over them by list
 * index. The market's open flag follows whether any post reports itself open, and each game week a
 * random shop item is put on sale.
 */
using Opencoding.CommandHandlerSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static DataSellLocation;

public class EconomyManager : SingleSceneSingleton<EconomyManager>
{
    /// <summary>
    /// Awake registers this object's name with it and Start reports completion under the same name
    /// once loading is done.
    /// </summary>
    [SerializeField] SceneInitializer sceneInitializer;
    /// <summary>
    /// Set true by both load callbacks.
    /// </summary>
    public bool hasLoadedSaveData;
    public bool isOpened { get; private set; }
    public List<TradingPostInstance> tradingPosts { get; private set; }
    /// <summary>
    /// A fraction read from the difficulty data; Initialize multiplies every price of an available
    /// product by one minus this value.
    /// </summary>
    public float marketPriceDecrease { get; private set; }
    public string saleItem { get; private set; }
    List<string> productNames;
    /// <summary>
    /// Game time of the last Simulate call; elapsed hours are measured from it and it is reset at
    /// the end of each Simulate.
    /// </summary>
    DateTime lastUpdateTime;
    JSONSaveGameDataHandler<EconomyData> dataHandler;

    protected override void Awake()
    {
        SetInstance(this);

        if (sceneInitializer != null) { sceneInitializer.WaitForCompletion(this.name); }

        // Built here but registered only in Start, after the difficulty data is available.
        dataHandler = new JSONSaveGameDataHandler<EconomyData>(SaveGameDataTypes.MarketData, "MarketData");
        dataHandler.OnDefaultDataLoaded += OnDefaultDataLoaded;
        dataHandler.OnDataLoaded += OnDataLoaded;
        dataHandler.OnWillSaveData += OnWillSaveData;

        CommandHandlers.RegisterCommandHandlers(this);

        // Starts empty so Simulate and EveryTradingPostClosed can run before any data has loaded.
        tradingPosts = new List<TradingPostInstance>();
    }

    IEnumerator Start()
    {
        // Wait for dependancies to load.
        yield return FarmGroupsManager.WaitForLoaded();

        yield return PlaySettingsManager.WaitForLoaded();

        // Polls once per frame until difficulty data exists, because the price decrease read next
        // depends on it.
        while (PlaySettingsManager.CurrentDifficultyData == null) { yield return null;}

        marketPriceDecrease = PlaySettingsManager.CurrentDifficultyData.marketPriceDecrease;

        // Registration waits until the decrease is set, because both load callbacks call
        // Initialize, which bakes the decrease into prices.
        dataHandler.AddDataHandler();

        yield return dataHandler.WaitDataIsLoaded();

        yield return TimeManager.WaitForLoaded();

        // Sale items are drawn only from this weekly event; until it first fires, saleItem is
        // whatever the save held.
        TimeManager.OnGameWeekEvent += GenerateSaleItem;

        // Open the market if any trading post is open at start of the game.
        isOpened = !EveryTradingPostClosed();

        // Mark this scene as completed.
        sceneInitializer.Complete(this.name);

    }

    void OnWillSaveData()
    {
        // Replaces the handler's data with a fresh snapshot right before it is written.
        dataHandler.Data = GetInstanceData();
    }

    /// <summary>
    /// Initialize replaces tradingPosts and productNames, so the loaded data is kept in a local
    /// first and applied afterwards; SetInstanceData then matches saved post state to the rebuilt
    /// posts by index.
    /// </summary>
    void OnDataLoaded()
    {
        // Save the saved data temporarily.
        EconomyData freshData = dataHandler.Data;
        // Initalize the economy with default values.
        Initialize();
        // Override the values with saved data.
        SetInstanceData(freshData);

        hasLoadedSaveData = true;
    }

    void OnDefaultDataLoaded()
    {
        // No saved time exists, so elapsed hours start counting from the current game time.
        lastUpdateTime = TimeManager.DateTime;
        Initialize();

        hasLoadedSaveData = true;
    }

    void Update()
    {
        // Runs every frame, advancing the market by the game hours since the previous call.
        Simulate();
    }

    protected override void OnDestroy()
    {
        // Undoes the registration made in Start.
        dataHandler.RemoveDataHandler();
        base.OnDestroy();
    }

    /// <summary>
    /// Returns a list of all product names. Is used for sorting.
    /// </summary>
    public List<string> GetProductNames()
    {
        return productNames;
    }

    /// <summary>
    /// Returns a list of all trading post keys. Is used for sorting.
    /// </summary>
    public List<string> GetTradingPostNames()
    {
        List<string> result = new List<string>();
        // Keys come out in tradingPosts order, which is the sheet order set by Initialize.
        for (int i = 0; i < tradingPosts.Count; i++)
        {
            result.Add(tradingPosts[i].data.detailsKey);
        }
        return result;
    }

    /// <summary>
    /// Picks a random category other than livestock, then a random item in it, stores its
    /// identifier as saleItem and shows a localized discount notification for five seconds.
    /// </summary>
    void GenerateSaleItem()
    {

        Dictionary<string,List<ShopCategoryItemData>> allItemsFromCategory = DataSheet.ShopCategoriesModel.categoryItems;

        // Pick sale item and category.
        string category;
        string item = string.Empty;
        List<string> categories = new List<string>(allItemsFromCategory.Keys);
        // Livestock is removed from the list.
        categories.Remove("SHP_Livestock");
        // The int overload of Random.Range excludes its maximum, so with four categories the index
        // is 0 to 3.
        category = categories[UnityEngine.Random.Range(0, categories.Count)];
        if (allItemsFromCategory.TryGetValue(category, out List<ShopCategoryItemData> items))
        {
            item = items[UnityEngine.Random.Range(0, items.Count)].data.identifier;
        }

        saleItem = item;
        Debug.Log(saleItem + " for sale.");

        string saleItemName;
        // An attachment.
        if (saleItem.StartsWith("ATT"))
        {
            saleItemName = DataSheet.AttachmentModel.GetById(saleItem).nameKey;
        }
        // A vehicle.
        else
        {
            saleItemName = DataSheet.VehicleModel.GetById(saleItem).nameKey;
        }

        // Display notification if an item is on sale.
        saleItemName = TSLocalization.GetTranslation(saleItemName);
        NotificationData shopDiscountNotification = new NotificationData()
        {
            titleKey = TSLocalization.GetTranslation("shop_discount_title"),
            messageKey = TSLocalization.GetTranslation("shop_discount_message"),
            messageData = new string[] { saleItemName },
            timeoutAutomaticallyAfterSeconds = 5f
        };
        NotificationsManager.ShowNotification(shopDiscountNotification);
    }

    void Initialize()
    {
        tradingPosts = new List<TradingPostInstance>();

        // One instance per sheet row, in sheet order; that order becomes economyIndex and the
        // index used when restoring saved data.
        for (int i = 0; i < DataSheet.TradingPostModel.data.Count; i++)
        {
            DataTradingPost currentPost = DataSheet.TradingPostModel.data[i];
            List<DataProduct> productsAtTradingPost = new List<DataProduct>();

            for (int j = 0; j < DataSheet.ProductModel.data.Count; j++)
            {
                // A copy per post, so the sheet's row is not reduced again on each post and each
                // load.
                DataProduct product = Instantiate(DataSheet.ProductModel.data[j]);
                // Check if product is available at trading post.
                bool isAvailable = DataSheet.SellLocationModel.IsProductAvailableAtTradingPost(product.identifier, currentPost.identifier);

                // Unavailable products are dropped, so each post holds only its own subset.
                if (isAvailable == true)
                {
                    // Selllocation data for this product and this tradingpost.
                    Capacity sellLocationData = DataSheet.SellLocationModel.GetCapacity(product.identifier, currentPost.identifier);
                    // Calculcate market decrease.
                    product.defaultLiterPrice = Mathf.RoundToInt(product.defaultLiterPrice * (1 - marketPriceDecrease));
                    // With a decrease of 0.2, a max price of 130 becomes 104 and a min of 7
                    // becomes 5.6, rounded to 6.
                    product.minLiterPrice = Mathf.RoundToInt(product.minLiterPrice * (1 - marketPriceDecrease));
                    product.maxLiterPrice = Mathf.RoundToInt(product.maxLiterPrice * (1 - marketPriceDecrease));
                    // Capacity and the starting usage come from the sell-location entry for this
                    // product at this post.
                    product.capacity = sellLocationData.capacity;
                    product.capacityUsage = sellLocationData.startAmount;
                    productsAtTradingPost.Add(product);
                }
            }

            TradingPostInstance newTradingPost = new TradingPostInstance(currentPost, productsAtTradingPost);

            tradingPosts.Add(newTradingPost);
        }

        // Runs once the list is complete, giving each post a reference back to this manager and
        // its position in the list.
        for (int i = 0; i < tradingPosts.Count; i++)
        {
            tradingPosts[i].SetEconomy(this);
            tradingPosts[i].economyIndex = i;
        }

        // Fill the product names list after everything has been initalized.
        productNames = new List<string>();
        // Names come from the whole product sheet, so they include products that no post sells.
        List<DataProduct> allProducts = DataSheet.ProductModel.data;
        for (int i = 0; i < allProducts.Count; i++)
        {
            productNames.Add(allProducts[i].productName);
        }
    }

    void Simulate()
    {
        // Read before the posts are simulated; because lastUpdateTime is reset below, each frame
        // passes on only the hours since the previous frame.
        float hours = GetHoursSinceLastUpdate();

        // Changes the flag only on a transition: the market opens when at least one post is open
        // and closes when none are.
        if (isOpened == false && EveryTradingPostClosed() == false)
        {
            OpenMarket();
        }
        else if (isOpened == true && EveryTradingPostClosed() == true)
        {
            CloseMarket();
        }

        for (int i = 0; i < tradingPosts.Count; i++)
        {
            tradingPosts[i].Simulate(hours);
        }

        lastUpdateTime = TimeManager.DateTime;
    }

    void OpenMarket()
    {
        isOpened = true;

        // Setting the closing price to the first price after open.
        for (int i = 0; i < tradingPosts.Count; i++)
        {
            for (int j = 0; j < tradingPosts[i].productInstances.Count; j++)
            {
                tradingPosts[i].productInstances[j].closingPrice = tradingPosts[i].productInstances[j].currentPrice;

                // Only a post whose view exists and is active gets a refresh.
                if (tradingPosts[i].GetView() != null && tradingPosts[i].GetView().active)
                {
                    tradingPosts[i].GetView().RefreshCellView();
                }
            }
        }
        Debug.Log("Market opened!");
    }

    void CloseMarket()
    {
        isOpened = false;
        Debug.Log("Market closed!");
    }

    bool EveryTradingPostClosed()
    {
        // With no posts the method returns true, so an empty market counts as closed.
        if (tradingPosts.Count > 0)
        {
            for (int i = 0; i < tradingPosts.Count; i++)
            {
                if (tradingPosts[i].isOpened() == true)
                {
                    return false;
                }
            }
        }
        return true;
    }

    float GetHoursSinceLastUpdate()
    {
        return TimeManager.GetHoursSinceDate(lastUpdateTime);
    }

    #region Savegame

    /// <summary>
    /// The productNames list is stored by reference, not copied; the time goes through ToBinary so
    /// FromBinary can restore it with its Kind.
    /// </summary>
    public EconomyData GetInstanceData()
    {
        EconomyData result = new EconomyData();
        result.isOpened = isOpened;
        result.saleItem = saleItem;

        List<TradingPostInstanceData> tradingPostData = new List<TradingPostInstanceData>();
        for (int i = 0; i < tradingPosts.Count; i++)
        {
            tradingPostData.Add(tradingPosts[i].GetInstanceData());
        }
        result.tradingPostData = tradingPostData;
        result.productNames = productNames;
        result.lastUpdateTime = lastUpdateTime.ToBinary();

        return result;
    }

    /// <summary>
    /// Saved post entries are applied by index: posts beyond the saved count keep their freshly
    /// built state and extra saved entries are ignored. productNames is replaced by the saved list
    /// even if the sheet has changed.
    /// </summary>
    public void SetInstanceData(EconomyData data)
    {
        isOpened = data.isOpened;
        saleItem = data.saleItem;
        for (int i = 0; i < tradingPosts.Count; i++)
        {
            if (i < data.tradingPostData.Count)
            {
                tradingPosts[i].SetInstanceData(data.tradingPostData[i]);
            }
        }
        productNames = data.productNames;
        lastUpdateTime = DateTime.FromBinary(data.lastUpdateTime);
    }

    #endregion

    #region Dependency Properties
    /// <summary>
    /// Each access looks up the current singleton instance rather than caching it.
    /// </summary>
    TimeManager TimeManager => SingleSceneSingleton<TimeManager>.Instance;
    FarmGroupsManager FarmGroupsManager => SingleSceneSingleton<FarmGroupsManager>.Instance;
    PlaySettingsManager PlaySettingsManager => SingleSceneSingleton<PlaySettingsManager>.Instance;
    #endregion

    /// <summary>
    /// Exposed as the "Sell" command through the registration in Awake; the post is matched on its
    /// identifier, not its detailsKey, and an unknown identifier only logs an error.
    /// </summary>
    [CommandHandler(Name = "Sell")]
    public void SellToTradingPost(string tradingPostId, string productId, int amount)
    {
        Debug.Log("Selling " + amount + " of " + productId + " to " + tradingPostId + "...");
        TradingPostInstance target = tradingPosts.Find(x => x.data.identifier == tradingPostId);
        if(target != null)
        {
            target.SellProduct(productId, amount);
        }
        else
        {
            Debug.LogError("Tradingpost " + tradingPostId + " does not exist!");
        }
    }
}
