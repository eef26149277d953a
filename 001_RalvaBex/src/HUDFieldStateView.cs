/*
 * Shows a panel of field-condition indicators while the player stands on a farm field. Update
 * polls the farmland manager every frame for the current field. Entering a field activates the
 * container and plays the in transition, and staying on it refreshes the bars and icons. Leaving
 * plays the out transition, whose finish event deactivates the container. fieldStates holds five
 * entries in a fixed order; SetFieldStatesList fills them by position, and SetPlotState matches
 * each to a serialized FieldObject by attributeIdentifier. Colours come from each value's quality
 * range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

/// <summary>
/// HUD view component for the scene-in field state panel.
/// </summary>
public sealed class HUDFieldStateView : HUDViewBase
{
	/// <summary>
	/// Data for the field state panel.
	/// </summary>
	[System.Serializable]
	public class FieldStateData
	{
		public string attributeIdentifier;
		public float progress;
		public bool state;
		/// <summary>
		/// Tints both the progress bar and the icon of the matching field object.
		/// </summary>
		public Color progressColor;
	}

	[System.Serializable]
	public class FieldObject // table useful for access when creating the data FieldStateData
	{
		public string attributeIdentifier;
		public GameObject gameObject;
		public Image progressBar; // Optional for some fields
		public Image imageIcon;
	}

	[SerializeField] private TSEffectsGroup transitionInTween;
	[SerializeField] private TSEffectsGroup transitionOutTween;
	[SerializeField] private GameObject containerObj;
	[SerializeField] private Color highColor;
	[SerializeField] private Color mediumColor;
	[SerializeField] private Color lowColor;

	private FarmField currentFarmField;
	private FarmField newFarmField;
	/// <summary>
	/// Scratch reference reused by SetPlotState's loop.
	/// </summary>
	private FieldObject fieldObject;

	[SerializeField] private List<FieldObject> fieldObjects = new List<FieldObject>();
	private List<FieldStateData> fieldStates = new List<FieldStateData>();


	FarmlandManager FarmLandManager { get { return FarmlandManager.Exists ? FarmlandManager.Instance : null; } }


	void Start()
	{
		fieldStates = SetupFieldStatesList();
		SetContainerObjectNotActive();

		if (transitionOutTween != null)
		{
			// Hiding the container waits until the out animation finishes, so the panel animates
			// away before disappearing.
			transitionOutTween.onFinished.AddListener(SetContainerObjectNotActive);
		}
	}

	void Update()
	{
		CheckPlayerInField();
	}

	void CheckPlayerInField()
	{
		if (FarmlandManager.Exists == false)
			return;

		// currentFarmField isn't updated while a transition plays, so a field change made
		// meanwhile is detected once the transition ends.
		if (transitionInTween != null && transitionInTween.IsPlaying)
			return;

		if (transitionOutTween != null && transitionOutTween.IsPlaying)
			return;

		newFarmField = FarmLandManager.GetCurrentPlayerStandingOnFarmField();

		// If the farm field didn't change just update the states and exit:
		if (newFarmField == currentFarmField)
		{
			if (newFarmField != null)
			{
				// Update State of the fields:
				SetFieldStatesList(newFarmField, ref fieldStates);
				for (int i = 0; i < fieldStates.Count; i++)
				{
					SetPlotState(fieldStates[i]);
				}
			}
			return;
		}

		// If we are not on a field but exited one, hide the panel:
		if (newFarmField == null && currentFarmField != null)
		{
			if (transitionOutTween != null)
			{
				transitionOutTween.Play(true);
			}
			else
			{
				SetContainerObjectNotActive();
			}
		}
		else
		{
			// Set the fields states and active only the necesary ones for the current field we are in:
			SetFieldStatesList(newFarmField, ref fieldStates);
			// SetActivePlots switches every field object off, then re-enables the matched ones.
			// Moving directly from one field to another refreshes them without replaying the in
			// transition.
			SetActivePlots(fieldStates);

			if (newFarmField != null && currentFarmField == null)
			{
				SetContainerObjectActive();
				if (transitionInTween != null)
				{
					transitionInTween.Play(true);
				}
			}
		}

		currentFarmField = newFarmField;
	}

	void SetContainerObjectActive()
	{
		if (containerObj != null)
			containerObj.SetActive(true);
	}

	void SetContainerObjectNotActive()
	{
		if (containerObj != null)
			containerObj.SetActive(false);
	}

	List<FieldStateData> SetupFieldStatesList()
	{
		List<FieldStateData> data = new List<FieldStateData>();

		data.Add(new FieldStateData() { attributeIdentifier = "soil_nutrition", state = true, progress = 0f, progressColor = lowColor });
		data.Add(new FieldStateData() { attributeIdentifier = "soil_moisture", state = true, progress = 0f, progressColor = lowColor });
		data.Add(new FieldStateData() { attributeIdentifier = "cultivation", state = true, progress = 0f, progressColor = lowColor });
		data.Add(new FieldStateData() { attributeIdentifier = "ploughing", state = true, progress = 0f, progressColor = lowColor });
		data.Add(new FieldStateData() { attributeIdentifier = "infested", state = true, progress = 0f, progressColor = lowColor });

		return data;
	}

	void SetFieldStatesList(FarmField field, ref List<FieldStateData> data)
	{
		if (data == null)
		{
			data = SetupFieldStatesList();
		}

		// Entries are written by index, so a list of any other length is left untouched.
		if (data.Count != 5)
			return;

		data[0].progress = field.PercentageNutrated;
		data[0].progressColor = ConvertToProgressColor(field.PercentageNutratedQR);
		data[1].progress = field.PercentageWatered;
		data[1].progressColor = ConvertToProgressColor(field.PercentageWateredQR);
		data[2].progress = field.PercentageCultivated;
		data[2].progressColor = ConvertToProgressColor(field.PercentageCultivatedQR);
		data[3].progress = field.PercentagePlowed;
		data[3].progressColor = ConvertToProgressColor(field.PercentagePlowedQR);
		// Infestation is shown inverted: PercentageNoninfested 0.8 gives a 0.2 bar. The colour
		// still comes from the non-infested range.
		data[4].progress = 1f - field.PercentageNoninfested;
		data[4].progressColor = ConvertToProgressColor(field.PercentageNoninfestedQR);
	}

	void SetActivePlots(List<FieldStateData> fieldData)
	{
		if (fieldData == null)
			return;
		// Desactive default state for all the fields:
		for (int i = 0; i < fieldObjects.Count; i++)
		{
			if (fieldObjects[i].gameObject != null)
				fieldObjects[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < fieldData.Count; i++)
		{
			SetPlotState(fieldData[i]);
		}
	}

	void SetPlotState(FieldStateData data)
	{
		for (int i = 0; i < fieldObjects.Count; i++)
		{
			fieldObject = fieldObjects[i];
			// Only the first FieldObject with a matching identifier is updated. An entry with no
			// match changes nothing.
			if (fieldObject.attributeIdentifier == data.attributeIdentifier)
			{
				if (fieldObject.gameObject != null && fieldObject.gameObject.activeSelf != data.state)
				{
					fieldObject.gameObject.SetActive(data.state);
				}

				if (fieldObject.progressBar != null)
				{
					fieldObject.progressBar.fillAmount = data.progress;
					fieldObject.progressBar.color = data.progressColor;
				}

				if (fieldObject.imageIcon != null)
				{
					fieldObject.imageIcon.color = data.progressColor;
				}

				break;
			}
		}
	}

	Color ConvertToProgressColor (FieldQualityRange quility)
	{
		switch (quility)
		{
			case FieldQualityRange.Low:
				return lowColor;
			case FieldQualityRange.Medium:
				return mediumColor;
			// Any range other than Low or Medium shows the high colour.
			default:
				return highColor;
		}
	}
}
