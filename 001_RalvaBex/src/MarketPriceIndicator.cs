/*
 * Shows a product's price trend by recolouring, flipping, and showing or hiding an Image on the
 * same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MarketPriceIndicator : MonoBehaviour
{
	public Image indicator { get; private set; }
	public UIFlippable imageFlipper { get; private set; }

	[SerializeField] 
	private Color positiveColor;
	[SerializeField] 
	private Color negativeColor;
	[SerializeField] 
	private Color specialDealColor;

	/// <summary>
	/// Caches the Image and UIFlippable from this GameObject; SetIndicatorState needs both, so it
	/// must not run before Awake.
	/// </summary>
	void Awake()
	{
		indicator = GetComponent<Image>();
		imageFlipper = GetComponent<UIFlippable>();
	}

	public void SetIndicatorState(PriceIndicatorState state)
	{
		switch (state)
		{
			case PriceIndicatorState.Positive:
				indicator.color = positiveColor;
				imageFlipper.vertical = false;
				if (!indicator.enabled)
				{
					indicator.enabled = true;
				}
				break;

			case PriceIndicatorState.Negative:
				indicator.color = negativeColor;
				// Same image as Positive but flipped vertically, so falling prices differ from
				// rising ones in orientation as well as colour.
				imageFlipper.vertical = true;
				if (!indicator.enabled)
				{
					indicator.enabled = true;
				}
				break;

			case PriceIndicatorState.SpecialDeal:
				indicator.color = specialDealColor;
				imageFlipper.vertical = false;
				if (!indicator.enabled)
				{
					indicator.enabled = true;
				}
				break;

			case PriceIndicatorState.None:
				// Hides the image and clears the flip, but leaves the last colour in place.
				imageFlipper.vertical = false;
				if (indicator.enabled)
				{
					indicator.enabled = false;
				}
				break;
		}
	}
}
