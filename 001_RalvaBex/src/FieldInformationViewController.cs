/*
 * Shows one farm field and its owner, and lets the player buy the field. SetFarmField stores the
 * field and resolves its owner, and ViewWillAppear or a successful purchase rebuilds the farmer,
 * field and stat sections from those two fields. Update maps submit to BuyField and cancel to
 * Back. BuyField asks for confirmation, and ConfirmPurchase transfers ownership before charging
 * the reputation-discounted price.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;
using TMPro;
using Rewired;
using TSInput;

public class FieldInformationViewController : TSViewController
{
	/// <summary>
	/// One progress row: a fill bar, percentage text, and an icon and ring tinted with the same
	/// color as the bar.
	/// </summary>
	[System.Serializable]
	public class FieldStat
	{
		public Image imagePercentageFillerBar;

		public Image imageStatsIcon;
		public Image imageStatsIconRing;

		public TextMeshProUGUI textPercentage;
	}

	[Header("Colors")]
	[SerializeField] private Color highColor;
	[SerializeField] private Color mediumColor;
	[SerializeField] private Color lowColor;

	[Header("Fonts")]
	[SerializeField] private Material fontMoneyPlus;
	[SerializeField] private Material fontMoneyMin;

	[Header("Left")]
	[SerializeField] private Image imageAvatar;
	[SerializeField] private TextMeshProUGUI textFarmerName;
	[SerializeField] private GameObject objectRepuation;
	[SerializeField] private Image imageRepuationFillerBar;
	[SerializeField] private TextMeshProUGUI textFieldSize;
	[SerializeField] private GameObject objectFieldValue;
	[SerializeField] private TextMeshProUGUI textFieldValue;
	[SerializeField] private TextMeshProUGUI textFieldValuta;

	[Header("Field")]
	[SerializeField] private Image imageField;
	[SerializeField] private TextMeshProUGUI textFieldName;

	[Header("Buttons")]
	[SerializeField] private GameObject objectBuyButton;
	
	/// <summary>
	/// Set by SetFarmField; every panel section reads both, so SetFarmField must run before the
	/// view appears.
	/// </summary>
	private FarmField currentFarmField;
	private FarmOwner currentFarmOwner;

	[Header("Field stats")]
	[SerializeField] private FieldStat plowingStats = new FieldStat();
	[SerializeField] private FieldStat cultivationStats = new FieldStat();
	[SerializeField] private FieldStat soilMoistureNutritionStats = new FieldStat();
	[SerializeField] private FieldStat soilNutritionStats = new FieldStat();
	[SerializeField] private FieldStat infestedStats = new FieldStat();

	//--------------------
	// ##### PUBLIC #####
	//--------------------

	public void SetFarmField(FarmField farmField) {
		currentFarmField = farmField;

		string ownerID = currentFarmField.OwnerId;
		// With no owner id, or no matching owner below, currentFarmOwner keeps whatever value it
		// had before.
		if (ownerID == null) {
			return;
		}

		FarmOwner farmOwner = FarmOwnersManager.GetFarmOwner(ownerID);
		if (farmOwner == null) {
		    return;
		}

		currentFarmOwner = farmOwner;
	}

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);
		// Rebuilds the whole panel each time the view is shown.
		UpdatePanel();
    }

	//---------------------
	// ##### PRIVATE #####
	//---------------------

	void Update() {
		// Input is ignored while a popup is up, so popup buttons don't also trigger buy or back.
		if (TSPopup.IsShowingPopup()) {
			return;
		}

		if (PlayerInput == null) {
			return;
		}

		// Submit buys only an affordable field the player doesn't own; otherwise cancel is still
		// checked on the same frame and goes back.
		if (PlayerInput.GetButtonDown("UISubmit") && CanPurchase() && !currentFarmOwner.IsPlayer) {
			BuyField();
		} else if (PlayerInput.GetButtonDown("UICancel")) {
			Back();
		}
	}

    public void BuyField()
	{
		// Unaffordable fields get an info popup; affordable ones get a confirmation popup whose OK
		// runs ConfirmPurchase.
		if (!CanPurchase()) {
			TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.HIGH, "farmfield_buy_nomoney_title", "farmfield_buy_nomoney_message");
			return;
		}

		TSPopup.PushOkAndCancelButtonsMessageLocalized(TSPopupPriority.HIGH, "farmfield_buy_confirm_title", "farmfield_buy_confirm_message", ConfirmPurchase);
	}

	private void ConfirmPurchase() {
		// Ownership is set first, and money is charged only if that succeeds. The charged price
		// still uses the previous owner's reputation, because currentFarmOwner is refreshed only
		// by UpdatePanel below, so it matches the price that was shown.
		bool succeedToSetFieldOwnership = currentFarmField.SetFieldOwnershipToPlayer();
		if (!succeedToSetFieldOwnership){
			TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.HIGH, "farm_cant_do_this_yet_title", "farm_cant_do_this_yet_message");
			return;
		}

		PlayerEconomyManager.PerformPurchase(GetCurrentFieldPrice(), PlayerTransactionType.NewFields, false);
		TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.HIGH, "farmfield_buy_success_title", "farmfield_buy_success_message");

		UpdatePanel();
	}

	private void UpdatePanel()
	{
		// Re-resolves the owner from the field, so after a purchase the player shows as the new
		// owner; the setup calls below all read currentFarmOwner.
		SetFarmField(currentFarmField);

		SetupFarmerInfo();
		SetupFieldInfo();
		SetupFieldStats();
	}

	private void SetupFarmerInfo()
	{
		IconResources.LoadIconToImage(imageAvatar, IconFolderTypes.Owners, IconSizeTypes.X256, currentFarmOwner.IconFileName);

		GUIUtil.SetTextLocalization(textFarmerName, currentFarmOwner.FarmerNameKey);
		// Reputation is hidden for the player's own fields.
		GUIUtil.SetActive(objectRepuation, !currentFarmOwner.IsPlayer);
		GUIUtil.SetImageFillAmount(imageRepuationFillerBar, currentFarmOwner.Reputation);
	}

	private void SetupFieldInfo()
	{
		bool isPlayerFarmField = currentFarmOwner.IsPlayer;
		bool canPurchase = CanPurchase();
		bool doesPlayerOwnAFarm = FarmGroupsManager.DoesPlayerOwnAFarm();

		IconResources.LoadIconToImage(imageField, IconFolderTypes.Fields, IconSizeTypes.X648, currentFarmField.IconFileName);
		GUIUtil.SetTextLocalization(textFieldName, currentFarmField.FieldNameKey);

		string fieldSizeStr = UnitsUtil.ConvertFloatString(currentFarmField.FieldSizeHectare);
		GUIUtil.SetText(textFieldSize, fieldSizeStr);

		// The price shows only when the player owns a farm and this field belongs to someone else.
		GUIUtil.SetActive(objectFieldValue, (doesPlayerOwnAFarm && !isPlayerFarmField));

		string fieldValueStr = UnitsUtil.CurrencyToString(GetCurrentFieldPrice());
		GUIUtil.SetText(textFieldValue, fieldValueStr);

		// The money font signals whether the discounted price is affordable.
		if (canPurchase) {
			GUIUtil.SetTextFontMaterial(textFieldValue, fontMoneyPlus);
			GUIUtil.SetTextFontMaterial(textFieldValuta, fontMoneyPlus);
		} else {
			GUIUtil.SetTextFontMaterial(textFieldValue, fontMoneyMin);
			GUIUtil.SetTextFontMaterial(textFieldValuta, fontMoneyMin);
		}

		GUIUtil.SetActive(objectBuyButton, !isPlayerFarmField);
	}

	private void SetupFieldStats()
	{
		SetFieldStat(plowingStats, currentFarmField.PercentagePlowed, currentFarmField.PercentagePlowedQR);
		SetFieldStat(cultivationStats, currentFarmField.PercentageCultivated, currentFarmField.PercentageCultivatedQR);
		SetFieldStat(soilMoistureNutritionStats, currentFarmField.PercentageWatered, currentFarmField.PercentageWateredQR);
		SetFieldStat(soilNutritionStats, currentFarmField.PercentageNutrated, currentFarmField.PercentageNutratedQR);		
		// Infestation is shown as the infested share by passing reverse.
		SetFieldStat(infestedStats, currentFarmField.PercentageNoninfested, currentFarmField.PercentageNoninfestedQR, true);
	}

	private void SetFieldStat(FieldStat fieldStat, float percentage, FieldQualityRange quality, bool reverse=false)
	{
		// Reverse flips the fraction: a field that is 0.8 non-infested shows 0.2 in both bar and
		// text. The tint comes from the quality range, not from the shown value.
		if (reverse) {
			percentage = 1f - percentage;
		}

		GUIUtil.SetImageFillAmount(fieldStat.imagePercentageFillerBar, percentage);

		string percentageString = UnitsUtil.ConvertFloatStringPercentage(percentage);
		GUIUtil.SetText(fieldStat.textPercentage, percentageString);

		Color statColor = ConvertToProgressColor(quality);
		GUIUtil.SetImageColor(fieldStat.imagePercentageFillerBar, statColor);
		GUIUtil.SetImageColor(fieldStat.imageStatsIcon, statColor);
		GUIUtil.SetImageColor(fieldStat.imageStatsIconRing, statColor);
	}

	private bool CanPurchase() {
		// Without an economy manager nothing is purchasable.
		if (PlayerEconomyManager == null) {
			return false;
		}
		
		return PlayerEconomyManager.CanPurchaseForPrice(GetCurrentFieldPrice());
	}

	/// <summary>
	/// The discount scales with owner reputation: a value of 10000, a setting of 0.2 and a
	/// reputation of 0.5 give (int)1000, so the price is 9000. The cast truncates the discount
	/// toward zero.
	/// </summary>
	private int GetCurrentFieldPrice() {
		int fieldValue = currentFarmField.FieldValue;
		
		float currentReputation = currentFarmOwner.Reputation;
		float reputationValueDiscountPercent = DataSheet.SettingsModel.TryGetValueFloat("reputation_fieldvalue_discount");
		int discountValue = (int)(reputationValueDiscountPercent * currentReputation * fieldValue);

		return fieldValue - discountValue;
	}

	private PlayerEconomyManager PlayerEconomyManager {
		get { return PlayerEconomyManager.Instance; }
	}

	private Color ConvertToProgressColor(FieldQualityRange quility) {
		// Any quality other than Low or Medium maps to the high color.
		switch (quility)
		{
			case FieldQualityRange.Low: return lowColor;
			case FieldQualityRange.Medium: return mediumColor;
			default: return highColor;
		}
	}

	private Player PlayerInput {
		// Read fresh on each call from the input manager's primary player.
		get { return TSInputManager.Instance.GetPrimaryPlayer(); }
	}

	private FarmOwnersManager FarmOwnersManager {
		get { return FarmOwnersManager.Instance; }
	}

	private FarmGroupsManager FarmGroupsManager {
		get { return FarmGroupsManager.Instance; }
	}

	private PlayerGroup PlayerGroup { get { return PlayerGroupManager.PlayerGroup; } }
}
