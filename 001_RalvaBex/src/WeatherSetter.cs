/*
 * Runs the weather cycle on a TOD_Sky. A pool of weather states built from datasheet rows is drawn
 * at random into a short forecast queue, and each state picks random targets for clouds, rain, fog
 * and transition time. The Start coroutine captures the sky's starting values and waits for the
 * player group and the WeatherManager, then registers itself there. If the forecast is still
 * empty, it builds the pool and queue and switches instantly to the first state. After that, each
 * Update measures game hours since the previous frame, advances the state timer, eases sky, fog
 * and rain toward the targets, applies the atmosphere preset and raises day/night and state
 * events.
 */
using Opencoding.CommandHandlerSystem;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class WeatherForecast : MonoBehaviour
{
    #region Events...
    /// <summary>
    /// Raised at the end of every SwitchToState call, whether it comes from the timer or from the
    /// console command.
    /// </summary>
    public delegate void StateChangedEventHandler();
    public event StateChangedEventHandler OnStateChanged;

    public delegate void DayNightStateChangedEventHandler();
    public event DayNightStateChangedEventHandler OnDayNightChanged;

    public delegate void RainStateChangedEventHandler();
    public event RainStateChangedEventHandler OnRainStateChanged;

    #endregion

    #region Public Variables...
    public List<WeatherState> weatherStates = new List<WeatherState>();
    public Queue<WeatherState> forecast = new Queue<WeatherState>();
    public WeatherState currentWeatherState;

    [HideInInspector] public bool isDay;

    /// <summary>
    /// Reading this property compares rain emission against 1 and raises OnRainStateChanged when
    /// the result flips, so the event fires only when something reads it.
    /// </summary>
    [HideInInspector]
    public bool isRaining
    {
        get
        {
            var rainEmission = GetRainEmission() > 1f;
            if (_isRaining != rainEmission)
            {
                _isRaining = rainEmission;
                if (OnRainStateChanged != null) OnRainStateChanged();
            }

            return _isRaining;
        }
    }

    /// <summary>
    /// Game hours the current state should last, drawn between its min and max;
    /// UpdateWeatherChanges switches once currentStateDurationTime exceeds it.
    /// </summary>
    public float targetStateDuration;
    public float currentStateDurationTime;

    [SerializeField] private float rainHeightOffset = 0;

    public ParticleSystem RainParticleSystem;
    public ThunderSystem ThunderSystem;
    #endregion

    #region Private Variables...

    private ValueRange
        rainValueRange, cloudValueRange;

    private AtmosphereType Atmosphere;

    private TOD_Sky sky;

    private ParticleSystem.EmissionModule RainParticleEmissionModule;

    private System.DateTime lastUpdateTime;
    /// <summary>
    /// Targets that UpdateVisuals eases the sky toward. The two Max fields hold the sky's
    /// brightness at Start and serve as full-brightness baselines for the atmosphere presets.
    /// </summary>
    private float
        cloudBrightnessMax,
        atmosphereBrightnessMax,
        rainEmission,
        cloudOpacity,
        cloudCoverage,
        cloudBrightness,
        atmosphereFog,
        fogDensity,
        atmosphereBrightness,
        transitionTimeInHours,
        maxStateDuration,
        minStateDuration,
        targetRainEmission;

    private int maxRepetions;
    private bool canStart, _isRaining;

    private float hoursSinceLastUpdate;

    private List<TOD_Scattering> scatteringComponents;

    #endregion

    #region Properties...

    private TimeManager TimeManager
    {
        get { return SingleSceneSingleton<TimeManager>.Instance; }
    }

    private PlayerGroup PlayerGroup
    {
        get { return PlayerGroupManager.PlayerGroup; }
    }

    private WeatherManager WeatherManager
    {
        get { return SingleSceneSingleton<WeatherManager>.Instance; }
    }

    #endregion

    #region Private Methods...
    /// <summary>
    /// One state per datasheet weather effect, built once in Start; FillWeatherStates copies from
    /// this list.
    /// </summary>
    private List<WeatherState> possibleWeatherStates = new List<WeatherState>();

    private IEnumerator Start()
    {
        sky = TOD_Sky.Instance;
        scatteringComponents = new List<TOD_Scattering>();

        // Captures the scene's starting sky values before anything is changed, so the brightness
        // baselines below reflect the sky as authored.
        cloudOpacity = sky.Clouds.Opacity;
        cloudCoverage = sky.Clouds.Coverage;
        cloudBrightness = sky.Clouds.Brightness;

        atmosphereFog = sky.Atmosphere.Fogginess;
        atmosphereBrightness = sky.Atmosphere.Brightness;

        maxRepetions = DataSheet.SettingsModel.TryGetValueInt("weather_max_repetitions");

        var datasheetWeatherEffects = DataSheet.WeatherEffectModel.data;
        for (int i = 0; i < datasheetWeatherEffects.Count; i++)
            possibleWeatherStates.Add(WeatherEffectToState(datasheetWeatherEffects[i]));

        cloudBrightnessMax = cloudBrightness;
        atmosphereBrightnessMax = atmosphereBrightness;

        // Rain starts at zero emission and the emitter is started once; later changes only scale
        // its emission rate.
        SetRainEmission(0);
        rainEmission = GetRainEmission();

        if (RainParticleSystem)
            RainParticleSystem.Play();

        if (ThunderSystem)
            ThunderSystem.enabled = false;

        // Waits until a player group exists, since the fog component is taken from its current
        // camera.
        while (PlayerGroup == null)
            yield return null;

        scatteringComponents.Add(PlayerGroup.currentCamera.GetComponent<TOD_Scattering>());

        if (scatteringComponents.Count > 0)
            fogDensity = scatteringComponents[0].GlobalDensity;
        else
            Debug.Log("Scattering Components missing!");

        // Camera fog is set almost clear, while fogDensity keeps the camera's authored value as
        // the easing target until a state replaces it.
        for (int i = 0; i < scatteringComponents.Count; i++)
            scatteringComponents[i].GlobalDensity = 0.001f;

        // Adding color sync to all cameras with TOD.

        for (int i = 0; i < scatteringComponents.Count; i++)
        {
            // Each scattering camera must also carry a TOD_Camera, which is pointed at this sky.
            TOD_Camera godCam = scatteringComponents[i].gameObject.GetComponent<TOD_Camera>();
            godCam.sky = sky;
        }

        // Registers with WeatherManager only after it has loaded, then waits for its isDoneLoading
        // flag before deciding below whether a forecast must be built.
        yield return SingleSceneSingleton<WeatherManager>.WaitForLoaded();
        //Hook up to WeatherManager so it knows which WeatherForecast is the current
        WeatherManager.weatherForecast = this;
        //wait until weather manager loaded all data if it hasn't already done that
        while (!WeatherManager.isDoneLoading)
        {
            yield return null;
        }

        // A fresh forecast holds the initial state (when configured) plus two random pool entries.
        // Switching dequeues the first and enqueues one more through SwitchToState, e.g. [Initial,
        // X, Y] becomes [X, Y, Z].
        if (forecast.Count == 0)
        {
            FillWeatherStates(maxRepetions);
            AddInitialStateToForecast();
            FillForecast(2);
            SwitchToNextState(true);
        }

        // Marks the game time from which the first Update measures elapsed hours; canStart is set
        // last, so Update does nothing until setup is complete.
        lastUpdateTime = TimeManager.DateTime;
        isDay = sky.IsDay;

        CommandHandlers.RegisterCommandHandlers(this);

        canStart = true;
    }

    private void OnDestroy()
    {
        CommandHandlers.UnregisterCommandHandlers(this);
    }

    protected void Update()
    {
        if (!SingleSceneSingleton<TimeManager>.Exists)
            return;

        // Elapsed hours are read once and shared by the steps below. A state switch happens before
        // visuals ease, and the atmosphere preset is applied after easing, so new preset values
        // take effect on the next frame.
        if (canStart)
        {
            hoursSinceLastUpdate = GetHoursSinceLastUpdate();

            UpdateWeatherChanges();
            UpdateVisuals();
            UpdateStates();
            UpdateIsDay();
            UpdateRainPosition();
        }
    }

    public void UpdateWeatherChanges()
    {
        currentStateDurationTime += hoursSinceLastUpdate;

        if (currentStateDurationTime > targetStateDuration)
        {
            // A jump of more than one game hour in a single frame, such as a time skip, makes the
            // next state apply instantly rather than easing in.
            bool instantTransition = hoursSinceLastUpdate > 1f;
            SwitchToNextState(instantTransition);
        }
    }

    public void SwitchToNextState(bool transitionInstantly)
    {
        // Dequeue throws on an empty queue; SwitchToState adds one entry per call to keep it
        // filled.
        var nextState = forecast.Dequeue();
        SwitchToState(nextState, transitionInstantly);
    }

    public void SwitchToState(WeatherState weatherState, bool transitionInstantly)
    {
        rainValueRange = weatherState.rainRange;
        cloudValueRange = weatherState.cloudRange;
        Atmosphere = weatherState.atmosphereType;
        minStateDuration = weatherState.minDurationInHours;
        maxStateDuration = weatherState.maxDurationInHours;
        // Random.Range on floats includes both ends, e.g. a state lasting 4 to 8 hours may get 5.3
        // as its target, and the timer restarts at zero.
        targetStateDuration = Random.Range(minStateDuration, maxStateDuration);
        currentStateDurationTime = 0;

        cloudCoverage = Random.Range(cloudValueRange.minValue, cloudValueRange.maxValue);
        // Any positive coverage makes clouds fully opaque; zero coverage hides them.
        if (cloudCoverage > 0)
            cloudOpacity = 1;
        else
            cloudOpacity = 0;

        targetRainEmission = Random.Range(rainValueRange.minValue, rainValueRange.maxValue);
        fogDensity = Random.Range(weatherState.fogIntensityValueRange.minValue, weatherState.fogIntensityValueRange.maxValue);

        // An instant switch gets a transition time of zero, which UpdateVisuals raises to 0.01
        // hours before dividing.
        if (!transitionInstantly)
            transitionTimeInHours = Random.Range(weatherState.transitionTimeRange.minValue, weatherState.transitionTimeRange.maxValue);
        else
            transitionTimeInHours = 0;

        // Each switch moves one random pool entry to the back of the queue, so the queue length
        // stays the same after SwitchToNextState's dequeue.
        if (weatherStates.Count > 0)
        {
            var pulled = weatherStates[Random.Range(0, weatherStates.Count)];
            weatherStates.Remove(pulled);
            forecast.Enqueue(pulled);
        }
        else
        {
            // With an empty pool, the state being entered is added and, as the only entry, drawn
            // straight back, so it is queued again: with queue [B, C] and an empty pool, entering
            // A gives [B, C, A].
            weatherStates.Add(weatherState);

            var pulled = weatherStates[Random.Range(0, weatherStates.Count)];
            weatherStates.Remove(pulled);
            forecast.Enqueue(pulled);
        }

        currentWeatherState = weatherState;

        if (OnStateChanged != null) OnStateChanged();
    }

    private void UpdateRainPosition()
    {
        if (PlayerGroupManager.Exists && PlayerGroup != null && PlayerGroup.playerCamera != null)
        {
            // Keeps the rain emitter above the player camera every frame, raised by
            // rainHeightOffset on the Y axis.
            RainParticleSystem.transform.position = PlayerGroup.playerCamera.transform.position + new Vector3(0, rainHeightOffset, 0);
        }
    }
    bool AddInitialStateToForecast()
    {
        // Returns false and queues nothing when the setting is missing or names no known weather
        // effect.
        string initialStateId = DataSheet.SettingsModel.TryGetValueString("weather_initial_state");
        if (string.IsNullOrEmpty(initialStateId)) return false;

        var dataWeatherEffect = DataSheet.WeatherEffectModel.GetById(initialStateId);
        if (dataWeatherEffect == null) return false;

        // Removes one pooled copy of the initial state, and the state itself is enqueued as a
        // fresh conversion of the data row.
        for (int i = 0; i < weatherStates.Count; i++)
            if (weatherStates[i].identifier == initialStateId) { weatherStates.RemoveAt(i--); break; }

        WeatherState initialState = WeatherEffectToState(dataWeatherEffect);
        forecast.Enqueue(initialState);

        return true;
    }
    public void FillWeatherStates(int maxRepetitions)
    {
        // Replaces the pool with each possible state repeated maxRepetitions times, e.g. 4 states
        // and a value of 3 give 12 entries.
        weatherStates = new List<WeatherState>();
        for (int i = 0; i < possibleWeatherStates.Count; i++)
            for (int j = 0; j < maxRepetitions; j++)
                weatherStates.Add(possibleWeatherStates[i]);
    }
    public void FillForecast(int statesToAdd)
    {
        for (int i = 0; i < statesToAdd; i++)
        {
            // Integer Random.Range excludes its upper bound, so every pool index can be drawn; the
            // pool must hold at least statesToAdd entries. Remove drops the first value-equal copy
            // of the struct.
            var pulled = weatherStates[Random.Range(0, weatherStates.Count)];
            weatherStates.Remove(pulled);
            forecast.Enqueue(pulled);
        }
    }
    public string GetCurrentWeatherStateName()
    {
        return currentWeatherState.stateName;
    }

    private void UpdateIsDay()
    {
        bool trigger = false;
        // Day is the half-open span from sunrise up to but not including sunset; OnDayNightChanged
        // fires only on the frame the value flips.
        if (TimeManager.Hour >= sky.SunriseTime && TimeManager.Hour < sky.SunsetTime)
        {
            if (!isDay)
                trigger = true;

            isDay = true;
        }
        else
        {
            if (isDay)
                trigger = true;

            isDay = false;
        }

        if (trigger && OnDayNightChanged != null) OnDayNightChanged();
    }

    private void UpdateStates()
    {
        // Rain is allowed once the sky's actual coverage passes 75% of the target, e.g. a target
        // of 0.8 needs coverage above 0.6.
        bool rain = sky.Clouds.Coverage > cloudCoverage * 0.75f;
        // Presets scale the brightness baselines captured at Start; an atmosphere type not listed
        // leaves the previous values in place.
        switch (Atmosphere)
        {
            case AtmosphereType.Clear:
            {
                cloudBrightness = cloudBrightnessMax;
                atmosphereBrightness = atmosphereBrightnessMax;
                atmosphereFog = 0f;
            }
            break;
            case AtmosphereType.Storm:
            {
                cloudBrightness = cloudBrightnessMax * 0.5f;
                atmosphereBrightness = atmosphereBrightnessMax * 0.6f;
                atmosphereFog = 0.9f;
            }
            break;
            case AtmosphereType.Rain:
            {
                cloudBrightness = cloudBrightnessMax * 0.7f;
                atmosphereBrightness = atmosphereBrightnessMax * 0.8f;
                atmosphereFog = 0.3f;
            }
            break;
            case AtmosphereType.Clouded:
            {
                cloudBrightness = cloudBrightnessMax * 0.9f;
                atmosphereBrightness = atmosphereBrightnessMax * 0.9f;
                atmosphereFog = 0.2f;
            }
            break;
            case AtmosphereType.Fog:
            {
                atmosphereFog = 0.7f;
                cloudBrightness = cloudBrightnessMax * 0.8f;
                atmosphereBrightness = atmosphereBrightnessMax * 0.7f;
            }
            break;
        }

        if (rain)
        {
            // rainEmission is only set to the target here; it keeps its last value while the
            // coverage condition is false.
            rainEmission = targetRainEmission;
        }
    }

    private void UpdateVisuals()
    {
        // A zero or negative transition time is raised to 0.01 hours so the division below stays
        // finite.
        if (transitionTimeInHours <= 0)
            transitionTimeInHours = 0.01f;

        // Fraction of the remaining gap closed this frame, clamped to 1 by Mathf.Lerp; e.g. 0.002
        // hours elapsed over a 2-hour transition moves each value 0.1% of the way.
        float lerp = hoursSinceLastUpdate / transitionTimeInHours;

        sky.Clouds.Opacity = Mathf.Lerp(sky.Clouds.Opacity, cloudOpacity, lerp);
        sky.Clouds.Coverage = Mathf.Lerp(sky.Clouds.Coverage, cloudCoverage, lerp);
        sky.Clouds.Brightness = Mathf.Lerp(sky.Clouds.Brightness, cloudBrightness, lerp);
        sky.Atmosphere.Fogginess = Mathf.Lerp(sky.Atmosphere.Fogginess, atmosphereFog, lerp);
        sky.Atmosphere.Brightness = Mathf.Lerp(sky.Atmosphere.Brightness, atmosphereBrightness, lerp);

        // Rain eases twenty times faster than the other values, so in the example above it closes
        // 2% of its gap per frame.
        SetRainEmission(Mathf.Lerp(GetRainEmission(), rainEmission, lerp * 20));

        for (int i = 0; i < scatteringComponents.Count; i++)
        {
            scatteringComponents[i].GlobalDensity = Mathf.Lerp(scatteringComponents[i].GlobalDensity, fogDensity, lerp);
        }
    }

    private float GetRainEmission()
    {
        // With no rain particle system assigned, emission reads as 0 and writes are ignored.
        if (RainParticleSystem)
        {
            var rainParticleEmission = RainParticleSystem.emission;
            return rainParticleEmission.rateOverTimeMultiplier;
        }

        return 0;
    }

    private void SetRainEmission(float value)
    {
        if (RainParticleSystem)
        {
            // The emission module is a handle struct; setting its property writes through to the
            // particle system.
            var rainParticleEmission = RainParticleSystem.emission;
            rainParticleEmission.rateOverTimeMultiplier = value;
        }
    }

    #endregion

    #region Public Methods...
    private WeatherState WeatherEffectToState(DataWeatherEffect weatherEffect)
    {
        ValueRange durationInHours = weatherEffect.GetValues("durationInHours");
        ValueRange rain = weatherEffect.GetValues("rain");
        ValueRange clouds = weatherEffect.GetValues("clouds");
        ValueRange thunder = weatherEffect.GetValues("thunder");
        ValueRange fogIntensity = weatherEffect.GetValues("fogIntensity");
        ValueRange transitionTimeInHours = weatherEffect.GetValues("transitionTimeInHours");

        // Case-insensitive parse of the atmosphere name; a name matching no AtmosphereType makes
        // Enum.Parse throw.
        AtmosphereType atmosphere = (AtmosphereType)System.Enum.Parse(typeof(AtmosphereType), weatherEffect.atmosphere, true);

        // The display name is the identifier with every 'WE_' removed, e.g. 'WE_Rain' becomes
        // 'Rain'.
        WeatherState newWeatherState = new WeatherState(weatherEffect.identifier, weatherEffect.identifier.Replace("WE_", string.Empty),
            durationInHours.minValue, durationInHours.maxValue,
            rain, clouds, atmosphere, thunder, fogIntensity, transitionTimeInHours);

        return newWeatherState;
    }

    /// <summary>
    /// Supplies every datasheet weather identifier as autocomplete options for the Weather_SetState
    /// console command.
    /// </summary>
    public static IEnumerable<string> SetWeatherStateCheatAutoComplete()
    {
        List<DataWeatherEffect> dataWeatherEffects = DataSheet.WeatherEffectModel.data;
        string[] names = new string[dataWeatherEffects.Count];
        for (int i = 0; i < dataWeatherEffects.Count; i++)
            names[i] = dataWeatherEffects[i].identifier;
        return names;
    }

    [CommandHandler(Name = "Weather_SetState")]
    public void CheatWeather_SetState([Autocomplete(typeof(WeatherForecast), nameof(SetWeatherStateCheatAutoComplete))] string dataWeatherId, bool instant)
    {
        // Jumps straight to the chosen state without dequeuing, so the forecast grows by the one
        // entry SwitchToState enqueues.
        DataWeatherEffect dataWeatherEffect = DataSheet.WeatherEffectModel.GetById(dataWeatherId);
        WeatherState weatherState = WeatherEffectToState(dataWeatherEffect);

        SwitchToState(weatherState, instant);
    }

    public WeatherForecastData GetSaveData()
    {
        // The forecast queue is copied into a new list, while the pool list is handed over by
        // reference.
        WeatherForecastData weatherForecastData = new WeatherForecastData()
        {
            currentState = currentWeatherState,
            forecast = forecast.ToList(),
            pool = weatherStates,
            currentStateDurationTime = currentStateDurationTime,
            targetStateDuration = targetStateDuration,
        };

        return weatherForecastData;
    }

    #endregion

    #region Private Utility Methods

    private float GetHoursSinceLastUpdate()
    {
        if (!SingleSceneSingleton<TimeManager>.Exists)
            return 0;

        // Returns game hours since the previous call and moves the mark to now, so each span is
        // counted once; a second call in the same frame would get almost zero.
        float diff = TimeManager.GetHoursSinceDate(lastUpdateTime);

        lastUpdateTime = TimeManager.DateTime;

        return diff;
    }
    #endregion
}

/// <summary>
/// Value type copied in full on every queue, pool and save operation; pool removal matches entries
/// by field-wise equality.
/// </summary>
[System.Serializable]
public struct WeatherState
{
    public string identifier;
    public string stateName;
    public float minDurationInHours;
    public float maxDurationInHours;
    public ValueRange rainRange;
    public ValueRange cloudRange;
    public ValueRange thunderRange;
    public ValueRange fogIntensityValueRange;
    public ValueRange transitionTimeRange;
    public AtmosphereType atmosphereType;

    public WeatherState(string identifier, string stateName, float minDurationInHours, float maxDurationInHours, ValueRange rainRange, ValueRange cloudRange, AtmosphereType atmosphereType, ValueRange thunderRange, ValueRange fogIntensityValueRange, ValueRange transitionTime)
    {
        this.identifier = identifier;
        this.stateName = stateName;
        this.minDurationInHours = minDurationInHours;
        this.maxDurationInHours = maxDurationInHours;
        this.rainRange = rainRange;
        this.cloudRange = cloudRange;
        this.atmosphereType = atmosphereType;
        this.thunderRange = thunderRange;
        this.fogIntensityValueRange = fogIntensityValueRange;
        this.transitionTimeRange = transitionTime;
    }
}
