using System;
using System.Collections.Generic;

/// <summary>
/// The saved weather: the current state, the queued forecast, the pool of states and the timers.
/// </summary>
[Serializable]
public class WeatherForecastData
{
    public WeatherState currentState;
    public List<WeatherState> forecast = new List<WeatherState>();
    public List<WeatherState> pool = new List<WeatherState>();
    public float currentStateDurationTime;
    public float targetStateDuration;
}
