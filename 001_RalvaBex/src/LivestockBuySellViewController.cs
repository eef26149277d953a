/*
 * Lets the player buy or sell animals for one pen. SetData records the pen and the mode, fills in
 * the title, description and button text, fixes a price per animal and limits the amount picker to
 * the allowed range. As the picker moves, the cost text shows the amount times that price. On
 * submit, money moves through the economy manager, the pen's animal count changes, the options
 * navigation is flagged to save when it hides, and the view is popped. Cancel only goes back.
 */
using Rewired;
using TMPro;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

using TSInput;
using Player = Rewired.Player;

public class LivestockBuySellViewController : TSViewController
{
	[SerializeField] private PurchaseLivestockAmountPicker picker;

	[SerializeField] private TextMeshProUGUI textBuySellButton;
	[SerializeField] private TextMeshProUGUI textTitle;
	[SerializeField] private TextMeshProUGUI textCost;
	[SerializeField] private TextMeshProUGUI textDescription;
	[SerializeField] private Image imagePurchasingItem;

	private int buyPricePerAnimal;
	/// <summary>
	/// Price per animal for the current mode, set by SetData. It drives both the live cost text and
	/// the final transaction.
	/// </summary>
	private int pricePerAnimal;

	private PenObject penObject;
	private bool isSelling = false;

	#region UNITY METHODS

	private void Start()
	{
		picker.AddListener_OnValueChanged(OnAmountPickerChanged);
	}

	#endregion

	#region PUBLIC METHODS

	public void SetData(PenObject penObject, bool isSelling)
	{
		this.penObject = penObject;
		this.isSelling = isSelling;

		if (isSelling)
		{
			SetDataSelling();
		}
		else
		{
			SetDataBuying();
		}
	}

	#endregion

	#region PRIVATE METHODS
	private void SetDataSelling()
	{
		var penData = penObject.GetPenData();
		var data = DataSheet.LivestockModel.GetByType(penData.AnimalType);

		GUIUtil.SetTextLocalization(textBuySellButton,"common_button_sell");
		GUIUtil.SetTextLocalization(textTitle, data.nameKey);
		GUIUtil.SetTextLocalization(textDescription, data.descriptionKey);
		// The sell price uses the pen's current health percentage, while the buy price uses the
		// livestock entry's initial health.
		pricePerAnimal = DataSheet.LivestockModel.GetSellPriceForAnimal(data.identifier, penData.HealthPercentage);
		GUIUtil.SetText(textCost, "0");

		int lowestAmount = 0;
		// When selling, the player can pick anywhere from zero animals up to every animal now in
		// the pen.
		int highestAmount = penData.CurrentAnimalCount;
		picker.Initialize(lowestAmount, highestAmount);

		IconResources.LoadIconToImage(imagePurchasingItem, IconFolderTypes.Livestock, IconSizeTypes.X256, penObject.PenIdentifier);
	}
	private void SetDataBuying()
	{
		PenData penData = penObject.GetPenData();
		DataLivestock data = DataSheet.LivestockModel.GetByType(penData.AnimalType);

		GUIUtil.SetTextLocalization(textBuySellButton, "common_button_buy");
		GUIUtil.SetTextLocalization(textTitle, data.nameKey);
		GUIUtil.SetTextLocalization(textDescription, data.descriptionKey);
		pricePerAnimal = DataSheet.LivestockModel.GetBuyPriceForAnimal(data.identifier, data.initialHealth);
		GUIUtil.SetText(textCost, "0");

		// We should be able to fit at least this many animals with our money
		int amountOfAnimalsWeCanBuy = SingleSceneSingleton<PlayerEconomyManager>.Instance.data.GetMoneyAmount() / pricePerAnimal;

		// Though, maybe we cannot fit this many in the pen
		int amountOfVacantSlots = penData.MaxAnimalCapacity - penData.CurrentAnimalCount;
		// A pen holding more animals than its capacity would give a negative gap, so the gap is
		// clamped to keep the picker range starting at 0.
		if (amountOfVacantSlots < 0)
			amountOfVacantSlots = 0;

		// Basically always return the smaller number as our max amount
		int highestAmount = amountOfAnimalsWeCanBuy < amountOfVacantSlots ? amountOfAnimalsWeCanBuy : amountOfVacantSlots;


		// Example: 1000 money at a price of 300 allows 3 animals, and a pen with capacity 10
		// holding 8 has 2 free slots, so the picker runs from 0 to 2.
		picker.Initialize(0, highestAmount);

		IconResources.LoadIconToImage(imagePurchasingItem, IconFolderTypes.Livestock, IconSizeTypes.X256, penObject.PenIdentifier);
	}

	#endregion

	#region PROPERTIES

	private Player PlayerInput { get { return SingleSceneSingleton<TSInputManager>.Instance.GetPrimaryPlayer(); } }
	private PlayerEconomyManager EconomyManager { get { return SingleSceneSingleton<PlayerEconomyManager>.Instance; } }
	private FarmGroupsManager FarmGroupManager { get { return SingleSceneSingleton<FarmGroupsManager>.Instance; } }

    #endregion

    #region INPUT

    void Update()
    {
        if (PlayerInput == null)
            return;

        if (PlayerInput.GetButtonDown("UISubmit")) OnPressBuyOrSell();
        else if (PlayerInput.GetButtonDown("UICancel")) OnPressCancel();
    }

    #endregion

    #region ON CHANGE METHODS
    /// <summary>
    /// Called when the amount on the amount picker changes.
    /// </summary>
    /// <param name="amount">The new value the picker has.</param>
    private void OnAmountPickerChanged(int amount)
	{
		// The cost counts only the steps above the picker's minimum. Both SetData paths set that
		// minimum to 0, so an amount of 4 at a price of 50 shows 200.
		int total_cost = (amount - picker.minValue) * pricePerAnimal;
		textCost.SetText(total_cost.ToString());
	}

	#endregion

	#region ON PRESS METHODS

	/// <summary>
	/// Called when the cancel button is pressed.
	/// </summary>
	public void OnPressCancel()
	{
		Back();
	}

	/// <summary>
	/// Called when the buy or sell button is pressed.
	/// </summary>
	public void OnPressBuyOrSell()
	{
		if(isSelling)
		{
			OnPressSell();
		}
		else
		{			
			OnPressBuy();
		}

		// This runs after either branch, even when a purchase was refused, so the options
		// navigation is still flagged to save when it hides.
		SingleSceneSingleton<InGameGUIManager>.Instance.GetIngameOptionsNavigationController().shouldSaveOnHide = true;

		NavigationController.PopViewController(true);
	}


	private void OnPressSell()
	{
		int amount = picker.CurrentValue;
		// The sale money is credited first, and then the sold animals are removed from the pen.
		int totalCost = amount * pricePerAnimal;

		SingleSceneSingleton<PlayerEconomyManager>.Instance.AddMoney(totalCost, PlayerTransactionType.SoldLivestock);

		penObject.RemoveAnimalsFromPen(amount);
	}

	private void OnPressBuy()
	{
		int amount = picker.CurrentValue;
		int totalCost = amount * pricePerAnimal;

		// If the total cannot be afforded, nothing is bought or added, but OnPressBuyOrSell still
		// closes the view.
		if (SingleSceneSingleton<PlayerEconomyManager>.Instance.CanPurchaseForPrice(totalCost))
		{
			SingleSceneSingleton<PlayerEconomyManager>.Instance.PerformPurchase(totalCost, PlayerTransactionType.NewLivestock, false);
			penObject.AddAnimalsToPen(amount);
		}
	}

	#endregion
}
