/*
 * Shows or hides its own GameObject depending on whether one PenObject value lies in an inclusive
 * range. It subscribes in Start to the change event chosen by typeDataBinded and unsubscribes from
 * that same event in OnDestroy.
 */
using UnityEngine;

public class VisiblePenObject : MonoBehaviour
{
	public enum PenObjectDataBind
	{
		Food,
		Water,

		Slurry,
		Manure,

		Livestock
	}

	[SerializeField] private PenObject targetData;
	[SerializeField] private float minValue;
	[SerializeField] private float maxValue;

	[SerializeField] private bool showWhenBetween;

	[SerializeField] private PenObjectDataBind typeDataBinded;

	private void Awake()
	{
		// With no target there is no event to bind, so the component removes itself.
		if (targetData == null)
		{
			Destroy(this);
		}
	}

	private void Start()
	{
		switch (typeDataBinded)
		{
			case PenObjectDataBind.Food:
				targetData.OnFoodChanged += OnPenDataChanged;
				break;
			case PenObjectDataBind.Water:
				targetData.OnWaterChanged += OnPenDataChanged;
				break;
			case PenObjectDataBind.Manure:
				targetData.OnManureChanged += OnPenDataChanged;
				break;
			case PenObjectDataBind.Slurry:
				targetData.OnSlurryChanged += OnPenDataChanged;
				break;
			case PenObjectDataBind.Livestock:
				targetData.OnLivestockAmountChanged += OnPenDataChanged;
				break;
		}
	}
	private void OnPenDataChanged(double newValue)
	{
		// Both bounds are inclusive. With min 0 and max 10, a value of 10 counts as between.
		bool result = (newValue >= minValue && newValue <= maxValue);

		// The handler stays subscribed while the object is inactive, so a later change can show it
		// again.
		gameObject.SetActive(result == showWhenBetween);
	}

	private void OnDestroy()
	{
		if (targetData == null)
			return;

		switch (typeDataBinded)
		{
			case PenObjectDataBind.Food:
				targetData.OnFoodChanged -= OnPenDataChanged;
				break;
			case PenObjectDataBind.Water:
				targetData.OnWaterChanged -= OnPenDataChanged;
				break;
			case PenObjectDataBind.Manure:
				targetData.OnManureChanged -= OnPenDataChanged;
				break;
			case PenObjectDataBind.Slurry:
				targetData.OnSlurryChanged -= OnPenDataChanged;
				break;
			case PenObjectDataBind.Livestock:
				targetData.OnLivestockAmountChanged -= OnPenDataChanged;
				break;
		}
	}
}
