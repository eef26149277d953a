/*
 * Shows an icon for the current weather state in a UI Image. Start waits until WeatherManager has
 * loaded and holds a forecast, then draws the icon once. After that it redraws whenever the
 * forecast changes state or switches between day and night. The weather state name picks the icon
 * file name, and only clear and light clouds have separate night icons.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WeatherIconView : MonoBehaviour
{
	[SerializeField]
	private Image image;
	[SerializeField]
	private IconFolderTypes folderType = IconFolderTypes.Icons;
	[SerializeField]
	private IconSizeTypes sizeType = IconSizeTypes.X32;


	private WeatherManager WeatherManager { get { return WeatherManager.Instance; } }

	private IEnumerator Start()
	{
		yield return WeatherManager.WaitForLoaded();
		// Polls every frame until a forecast exists, because both the subscriptions below and
		// UpdateImage dereference it.
		while (WeatherManager.weatherForecast == null)
			yield return null;

		UpdateImage();
		WeatherManager.weatherForecast.OnStateChanged += new WeatherForecast.StateChangedEventHandler(UpdateImage);
		WeatherManager.weatherForecast.OnDayNightChanged += new WeatherForecast.DayNightStateChangedEventHandler(UpdateImage);
	}

	private void UpdateImage()
	{
		string stateName = WeatherManager.GetCurrentWeatherStateName();
		string fileName = string.Empty;

		// Day and night give the same icon except for clear and lightclouded. Heavy rain and
		// thunderstorm both show rain, and clouded and fog both show clouded.
		if (WeatherManager.weatherForecast.isDay)
		{
			switch (stateName)
			{
				case "clear":
					fileName = "weather_clear";
					break;

				case "heavyrain":
					fileName = "weather_rain";
					break;

				case "clouded":
					fileName = "weather_clouded";
					break;

				case "lightclouded":
					fileName = "weather_cloudy";
					break;

				case "fog":
					fileName = "weather_clouded";
					break;

				case "thunderstorm":
					fileName = "weather_rain";
					break;
			}
		}
		else
		{
			switch (stateName)
			{
				case "clear":
					fileName = "weather_clear_night";
					break;

				case "heavyrain":
					fileName = "weather_rain";
					break;

				case "clouded":
					fileName = "weather_clouded";
					break;

				case "lightclouded":
					fileName = "weather_cloudy_night";
					break;

				case "fog":
					fileName = "weather_clouded";
					break;

				case "thunderstorm":
					fileName = "weather_rain";
					break;
			}
		}

		// An unknown or empty state name leaves fileName empty, so no icon is loaded and the image
		// keeps whatever it showed before.
		if (fileName != string.Empty)
			IconResources.LoadIconToImage(image, folderType, sizeType, fileName);
	}
}
