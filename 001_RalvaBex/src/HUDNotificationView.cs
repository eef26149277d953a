/*
 * Renders one notification: an optional input legend, a price line, a progress bar, and a
 * formatted title and message. Set stores the notification data and Refresh copies it into the
 * widgets. Update then calls Refresh every frame, so changes to the data appear live. The legend's
 * button style follows the icon platform, through a subscription made in Awake and dropped in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using FENRIREX;
using TSInput;

public class HUDNotificationView : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI textTitle = null;
	[SerializeField] private TextMeshProUGUI textMessage = null;

	[SerializeField] private GameObject textPriceContainer = null;
	[SerializeField] private TextMeshProUGUI textPrice = null;
	[SerializeField] private TextMeshProUGUI textCurrency = null;

	[SerializeField] private GameObject progressBarContainer = null;
	[SerializeField] private Image progressBar = null;

	/// <summary>
	/// Read by HUDNotificationViewHandler to stack button views ahead of message views.
	/// </summary>
	public bool IsButtonView = false;

	[SerializeField] private GameObject objectActions = null;
	[SerializeField] private LegendButton legendButton = null;
	[SerializeField] private GameObject keyBoardKey = null;
    [SerializeField] private GameObject controllerKey = null;

	private NotificationInstanceData notification;
	private bool showAsButtons;

    public Guid InstanceID { get { return notification.InstanceID; } }

	//----------------------
	// ##### PUBLIC #####
	//----------------------

	void Awake()
	{
		FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated += UpdateLegendButtonShowType;
		// Applies the current platform right away, not only on later change events.
		UpdateLegendButtonShowType(FENRIREXIconPlatform.Instance.CurrentPlatform);
	}

	void OnDestroy()
	{
		FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated -= UpdateLegendButtonShowType;
	}

	public void Set(NotificationInstanceData notification) {
		this.notification = notification;
		Refresh();
	}

	void Update()
	{
		// Refreshes every frame, so Set must be called before the first Update, because Refresh
		// reads the stored notification.
		Refresh();
	}

	//---------------------
	// ##### PRIVATE #####
	//---------------------

	private void Refresh() {

		// ==== Legend Button ==== //
		bool showButtonBar = !string.IsNullOrEmpty(notification.Data.inputKey);
		// The action bar appears only when the data carries an input key.
		GUIUtil.SetActive(objectActions, showButtonBar);

		if (showButtonBar) {
			ButtonLegendSettings buttonLegendSettings = new ButtonLegendSettings(0, notification.Data.inputIconKey, true, true, true, true);

			// showAsButtons comes from the last platform update.
			legendButton.Set(notification.Data.inputKey, buttonLegendSettings, null, showAsButtons);
		}

		// ==== Price ==== //
		if (textPriceContainer != null && textPrice != null && keyBoardKey != null && controllerKey != null) {
			// Toggles the container only when its state differs, avoiding repeated SetActive calls
			// each frame.
			if (notification.Data.showPrice && !textPriceContainer.activeInHierarchy) {
				textPriceContainer.SetActive(true);
			}
			else if (!notification.Data.showPrice && textPriceContainer.activeInHierarchy) {
				textPriceContainer.SetActive(false);
			}

			GUIUtil.SetText(textPrice, UnitsUtil.CurrencyToString(notification.Data.price));
			GUIUtil.SetText(textCurrency, UnitsUtil.GetCurrencySymbol().ToString());

			Color priceColor = notification.Data.colorPrice;
			// Color.clear means no override: the texts keep their current color.
			if (!priceColor.Equals(Color.clear)) {
				if (textPrice.color != priceColor || textCurrency.color != priceColor) {
					GUIUtil.SetTextColor(textPrice, priceColor);
					GUIUtil.SetTextColor(textCurrency, priceColor);
				}
			}
		}

		// ==== PROGRESSION ==== //
		if (progressBarContainer != null && progressBar != null) {

			if (notification.Data.showProgress) {
				if (!progressBarContainer.activeInHierarchy) {
					progressBarContainer.SetActive(true);
				}
				// While progress shows, the key prompt for the active input device is hidden, and
				// it is shown again when progress stops. Only the current device's key is touched.
				if (!TSInputManager.Instance.IsPrimaryUsingController() && keyBoardKey.activeInHierarchy) {
					keyBoardKey.SetActive(false);
				}
				else if (TSInputManager.Instance.IsPrimaryUsingController() && controllerKey.activeInHierarchy) {
					controllerKey.SetActive(false);
				}
			}
			else if (!notification.Data.showProgress) {
				if (progressBarContainer.activeInHierarchy) {
					progressBarContainer.SetActive(false);
				}
				if (!TSInputManager.Instance.IsPrimaryUsingController() && !keyBoardKey.activeInHierarchy) {
					keyBoardKey.SetActive(true);
				}
				else if (TSInputManager.Instance.IsPrimaryUsingController() && !controllerKey.activeInHierarchy) {
					controllerKey.SetActive(true);
				}
			}

			// The fill follows the data even while the bar is hidden.
			progressBar.fillAmount = notification.Data.progressionPercentage;
		}

		// ==== Title ==== //
		string formattedTitle = notification.Data.GetFormattedTitle();
		GUIUtil.SetText(textTitle, formattedTitle);

		// ==== Message ==== //
		string formattedMessage = notification.Data.GetFormattedMessage();
		GUIUtil.SetText(textMessage, formattedMessage);
	}

	private void UpdateLegendButtonShowType(FENRIREXIconPlatformTypes platform) {

		// Only the Xbox platform shows legend entries as buttons.
		showAsButtons = (platform == FENRIREXIconPlatformTypes.Xbox);

		if (legendButton != null) {
			legendButton.UpdateShow(showAsButtons);
		}
	}
}
