/*
 * Shows a field's work and soil percentages, each tinted by its quality range, plus icons for the
 * crops present, inside a panel that fades in and out. DisplayStats resets both fade effects and
 * starts the fade-in, or switches the containers on directly when no fade-in is assigned. It then
 * writes the five stat rows and the crop icons and marks the panel active. HideStats plays the
 * fade-out, or switches the containers off, and clears the flag. Each stat row is a serializable
 * group of icon, ring and text set in the inspector.
 */
using System;
using TMPro;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class MapFieldStatsViewController : MonoBehaviour
{
	/// <summary>
	/// Only DisplayStats and HideStats set this, so callers can tell whether the panel is meant to
	/// be shown even while a fade is still playing.
	/// </summary>
	public bool isActive { get; private set; }

	[SerializeField] TSEffectsGroup effectFadeIn;
	[SerializeField] TSEffectsGroup effectFadeOut;

	[Header("Colors")]
	[SerializeField] private Color highColor;
	[SerializeField] private Color mediumColor;
	[SerializeField] private Color lowColor;

	[Header("Containers")]
	[SerializeField] private GameObject cropsContainer;
	[SerializeField] private GameObject plowContainer;
	[SerializeField] private GameObject moistureContainer;
	[SerializeField] private GameObject nutritionContainer;
	[SerializeField] private GameObject cultivationContainer;
	[SerializeField] private GameObject infestedContainer;

	[Header("Toprow Images")]
	[SerializeField] private Image imageBackground;
	[SerializeField] private Image imageBarley;
	[SerializeField] private Image imageCanola;
	[SerializeField] private Image imageGrass;
	[SerializeField] private Image imageMaize;
	[SerializeField] private Image imageRye;
	[SerializeField] private Image imageWheat;


	[Header("Field stats")]
	[SerializeField] private FieldStats plowingStats = new FieldStats();
	[SerializeField] private FieldStats cultivationStats = new FieldStats();
	[SerializeField] private FieldStats soilMoistureNutritionStats = new FieldStats();
	[SerializeField] private FieldStats soilNutritionStats = new FieldStats();
	[SerializeField] private FieldStats infestedStats = new FieldStats();

    public void DisplayStats(FarmField field)
	{
        // Both effects are reset before the fade-in plays, so a new display starts from their
        // reset state even if a hide fade was still in progress.
        if (effectFadeOut != null)
            effectFadeOut.ResetTweensManual();

        if (effectFadeIn != null)
            effectFadeIn.ResetTweensManual();

        if (effectFadeIn != null)
            effectFadeIn.Play(true);
        else
            EnableContainers(true);


		SetFieldStat(plowingStats, field.PercentagePlowed, field.PercentagePlowedQR);
		SetFieldStat(cultivationStats, field.PercentageCultivated, field.PercentageCultivatedQR);
		SetFieldStat(soilMoistureNutritionStats, field.PercentageWatered, field.PercentageWateredQR);
		SetFieldStat(soilNutritionStats, field.PercentageNutrated, field.PercentageNutratedQR);
		// Infestation is passed with reverse set, so the row shows the infested share: a
		// noninfested value of 0.8 is displayed as 0.2. Its colour still comes from the
		// noninfested quality range.
		SetFieldStat(infestedStats, field.PercentageNoninfested, field.PercentageNoninfestedQR, true);

		// The background behind the crop icons appears only when at least one crop has coverage
		// above zero.
		bool atleastOneCrop = EnableCorrectIcons(field);
		if (atleastOneCrop)
		{
			imageBackground.gameObject.SetActive(true);
		}
		else
		{
			imageBackground.gameObject.SetActive(false);
		}

		isActive = true;
	}

	public void HideStats()
	{
        if (effectFadeOut != null)
            effectFadeOut.Play(true);
        else
            EnableContainers(false);	

		isActive = false;
	}

	private bool EnableCorrectIcons(FarmField field)
	{
		float barleyCoverage = field.GetCropCoverage(FieldCropType.Barley);
		float canolaCoverage = field.GetCropCoverage(FieldCropType.Canola);
		float grassCoverage = field.GetCropCoverage(FieldCropType.Grass);
		float maizeCoverage = field.GetCropCoverage(FieldCropType.Maize);
		float ryeCoverage = field.GetCropCoverage(FieldCropType.Rye);
		float wheatCoverage = field.GetCropCoverage(FieldCropType.Wheat);

		imageBarley.gameObject.SetActive(barleyCoverage > 0);
		imageCanola.gameObject.SetActive(canolaCoverage > 0);
		imageGrass.gameObject.SetActive(grassCoverage > 0);
		imageMaize.gameObject.SetActive(maizeCoverage > 0);
		imageRye.gameObject.SetActive(ryeCoverage > 0);
		imageWheat.gameObject.SetActive(wheatCoverage > 0);

		if (barleyCoverage > 0 || canolaCoverage > 0 || grassCoverage > 0 || maizeCoverage > 0 || ryeCoverage > 0 || wheatCoverage > 0)
		{
			return true;
		}

		return false;
	}

	private void EnableContainers(bool state) 
	{
		cropsContainer.SetActive(state);
		plowContainer.SetActive(state);
		moistureContainer.SetActive(state);
		nutritionContainer.SetActive(state);
		cultivationContainer.SetActive(state);
		infestedContainer.SetActive(state);
	}

	private void SetFieldStat(FieldStats fieldStat, float percentage, FieldQualityRange quality, bool reverse = false) 
	{
		if (reverse)
		{
			percentage = 1f - percentage;
		}

		string percentageString = UnitsUtil.ConvertFloatStringPercentage(percentage);
		GUIUtil.SetText(fieldStat.textPercentage, percentageString);

		Color color = ConvertToProgressColor(quality);
		GUIUtil.SetTextColor(fieldStat.textPercentage, color);
		GUIUtil.SetImageColor(fieldStat.imageStatsIcon, color);
		GUIUtil.SetImageColor(fieldStat.imageStatsIconRing, color);
	}

	private Color ConvertToProgressColor(FieldQualityRange quality) 
	{
		// Low and Medium map to their own colours, and every other enum value falls back to
		// highColor.
		switch (quality)
		{
			case FieldQualityRange.Low:
				return lowColor;
			case FieldQualityRange.Medium:
				return mediumColor;
			default:
				return highColor;
		}
	}

	/// <summary>
	/// Marked serializable so each row's icon, ring and text can be assigned in the inspector as a
	/// nested group.
	/// </summary>
	[Serializable]
	public class FieldStats 
	{
		public Image imageStatsIcon;
		public Image imageStatsIconRing;
		public TextMeshProUGUI textPercentage;
	}
}
