/*
 * Switches a set of light objects on at night and off by day. Start waits until the WeatherManager
 * is loaded and has a forecast, then subscribes HandleLights to the forecast's day/night change
 * event. The lights keep their scene state until the first such change arrives.
 */
using System.Collections;
using UnityEngine;

public class DayNightActions : MonoBehaviour
{
    [SerializeField]
    private GameObject[] lights;

    private IEnumerator Start()
    {
        yield return WeatherManager.WaitForLoaded();
        while(WeatherManager.weatherForecast == null)
        {
            yield return null;
        }
        WeatherManager.weatherForecast.OnDayNightChanged += HandleLights;
    }

    private void HandleLights()
    {
        // Null entries in the array are skipped, so a destroyed light does not stop the rest from
        // switching.
        if (lights.Length > 0)
        {
            if (!WeatherManager.isDay)
            {
                for (int i = 0; i < lights.Length; i++)
                {
                    if (lights[i] != null)
                        lights[i].SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < lights.Length; i++)
                {
                    if (lights[i] != null)
                        lights[i].SetActive(false);
                }
            }
        }
    }

    WeatherManager WeatherManager
    {
        get
        {
            return WeatherManager.Instance;
        }
    }
}
