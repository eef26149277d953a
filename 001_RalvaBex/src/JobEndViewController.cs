/*
 * Shows the farm owner's portrait, name, reputation bar and a random comment when a job ends, and
 * on submit goes back and saves the game. A caller passes the data in through SetJobEndViewData
 * before the view appears, and ViewWillAppear then fills the widgets once. The inspector flag
 * isCompletePanel picks between a failure comment and a completion comment with money rewards, so
 * a failed panel and a completed panel are separate instances of this controller.
 */
using Rewired;
using TMPro;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

using TSInput;
using Player = Rewired.Player;

public class JobEndViewController : TSViewController
{
	private JobEndViewData viewData;

	#region UNITY METHODS

	void Update()
	{
		// Polling stops while there is no primary input player or a popup is open, so a submit
		// press meant for the popup does not also close this view.
		if (PlayerInput == null) return;

		if (TSPopup.IsShowingPopup()) return;

		if (PlayerInput.GetButtonDown("UISubmit")) Back();
	}

	#endregion

	#region VIEWCONTROLLER METHODS

	public override void ViewWillAppear(bool animated)
	{
		if (viewData == null) return;

		HandleJobsEndViewData(viewData);
	}

	public override void Back()
	{
		base.Back();

		// The save runs only after the base Back call has started navigating away, and it is
		// called with a null argument.
		SaveGameManager.SaveData(null);
	}

	#endregion

	#region PUBLIC METHODS

	public void SetJobEndViewData(JobEndViewData data)
	{
		viewData = data;
	}

	#endregion


	#region PRIVATE METHODS

	private void HandleJobsEndViewData(JobEndViewData data)
	{
		FarmOwner owner = FarmOwners.GetFarmOwner(data.farmerKey);

		IconResources.LoadIconToImage(imageAvatar, IconFolderTypes.Owners, IconSizeTypes.X256, owner.IconFileName);
		GUIUtil.SetTextLocalization(textFarmerName, owner.FarmerNameKey);
		GUIUtil.SetImageFillAmount(imageRepuationFillerBar, owner.Reputation);

		// A failure panel sets only the comment text; the reward texts keep whatever they already
		// showed.
		if (!isCompletePanel)
		{
			GUIUtil.SetTextLocalization(textFarmerComment, owner.GetRandomJobFailedCommentKey());
		}
		else
		{
			GUIUtil.SetTextLocalization(textFarmerComment, owner.GetRandomJobCompleteCommentKey());
			GUIUtil.SetText(textRewardMoney, UnitsUtil.CurrencyToString(data.moneyReward));
			if (data.rewardBonus)
			{
				GUIUtil.SetText(textBonusRewardMoney, UnitsUtil.CurrencyToString(data.bonusMoneyReward));
				textCurrencyIcon.gameObject.SetActive(true);
			}
			else
			{
				// Without a bonus, the bonus field shows a dash placeholder and the currency icon
				// next to it is hidden.
				GUIUtil.SetText(textBonusRewardMoney, "--");
				textCurrencyIcon.gameObject.SetActive(false);
			}
		}
	}

	#endregion

	#region PROPERTIES

	private Player PlayerInput { get { return SingleSceneSingleton<TSInputManager>.Instance.GetPrimaryPlayer(); } }
	private FarmOwnersManager FarmOwners { get { return SingleSceneSingleton<FarmOwnersManager>.Instance; } }
	private SaveGameDataManager SaveGameManager { get { return SingleSceneSingleton<SaveGameDataManager>.Instance; } }

	#endregion

	#region INSPECTOR VARIABLES

	[SerializeField] private bool isCompletePanel;

	[SerializeField] private Image imageAvatar;
	[SerializeField] private TextMeshProUGUI textFarmerName;
	[SerializeField] private Image imageRepuationFillerBar;

	[SerializeField] private TextMeshProUGUI textFarmerComment;

	[SerializeField] private TextMeshProUGUI textRewardMoney;
	[SerializeField] private TextMeshProUGUI textCurrencyIcon;

	[SerializeField] private TextMeshProUGUI textBonusRewardMoney;

	#endregion
}
