/*
 * Scene singleton that owns the weather save data and hands it to the scene's WeatherForecast.
 * Awake registers with the scene initializer and hooks the JSON data handler's events. Start then
 * adds the handler, waits for the data and reports completion. Saved data is applied only once a
 * forecast has been assigned, and saving copies the forecast's state back into the handler.
 * isDoneLoading becomes true after either saved or default data is in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeatherManager : SingleSceneSingleton<WeatherManager>
{
	[HideInInspector]
	public WeatherForecast weatherForecast = null;
	[SerializeField]
	private SceneInitializer sceneInitializer;

	public bool isRaining { get { return (weatherForecast != null) ? weatherForecast.isRaining : false; } }
	/// <summary>
	/// With no forecast, isDay falls back to true and isRaining to false.
	/// </summary>
	public bool isDay { get { return (weatherForecast != null) ? weatherForecast.isDay : true; } }

	JSONSaveGameDataHandler<WeatherForecastData> dataHandler;

	public WeatherForecastData loadedData { get; private set; }
	public bool isDoneLoading { get; private set; }


	protected override void Awake()
	{
		SetInstance(this);
		if (sceneInitializer != null)
			sceneInitializer.WaitForCompletion(name);

		dataHandler = new JSONSaveGameDataHandler<WeatherForecastData>(SaveGameDataTypes.WeatherData, "WeatherData");
		dataHandler.OnDefaultDataLoaded += new System.Action(OnDefaultDataLoaded);
		dataHandler.OnDataLoaded += new System.Action(OnDataLoaded);
		dataHandler.OnWillSaveData += new System.Action(OnWillSaveData);
	}

	private void OnWillSaveData()
	{
		// Requires weatherForecast to be assigned by the time a save happens, because the saved
		// data is taken directly from it.
		dataHandler.Data = weatherForecast.GetSaveData();
	}

	private void OnDataLoaded()
	{
		StartCoroutine(SetData());
	}

	private IEnumerator SetData()
	{
		//Wait for weatherforecast in the scene to get populated.
		while (weatherForecast == null)
			yield return null;

		// Saved data is applied only once the forecast exists. The durations are set after the
		// switch, which draws new ones.
		weatherForecast.forecast = new Queue<WeatherState>(dataHandler.Data.forecast);
		weatherForecast.weatherStates = dataHandler.Data.pool;

		weatherForecast.SwitchToState(dataHandler.Data.currentState, true);
		weatherForecast.targetStateDuration = dataHandler.Data.targetStateDuration;
		weatherForecast.currentStateDurationTime = dataHandler.Data.currentStateDurationTime;

		isDoneLoading = true;
	}

	private void OnDefaultDataLoaded()
	{
		isDoneLoading = true;
	}

	private IEnumerator Start()
	{
		dataHandler.AddDataHandler();

		yield return dataHandler.WaitDataIsLoaded();

		// Completion is reported only after the weather data has loaded, so anything waiting on
		// the scene initializer also waits for weather loading.
		if (sceneInitializer != null)
			sceneInitializer.Complete(name);
	}

	protected override void OnDestroy()
	{
		dataHandler.RemoveDataHandler();
		base.OnDestroy();
	}

	public string GetCurrentWeatherStateName()
	{
		if (weatherForecast != null)
			return weatherForecast.GetCurrentWeatherStateName();
		else
			return string.Empty;
	}
}
