// Stand-in for the time-of-day sky TOD_Sky: keeps the cycle date and hour; IsDay and IsNight follow sunrise and sunset; renders nothing.
using System;
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
	// When set, read each frame to drive the cycle.
	public static Func<DateTime> OverrideTimeCycleFunc;

	public static TOD_Sky Instance { get; private set; }

	public TOD_CycleParameters Cycle = new TOD_CycleParameters();
	public TOD_CloudParameters Clouds = new TOD_CloudParameters();
	public TOD_AtmosphereParameters Atmosphere = new TOD_AtmosphereParameters();
	public float SunriseTime = 6f;
	public float SunsetTime = 18f;

	public bool IsDay
	{
		get { return Cycle.Hour >= SunriseTime && Cycle.Hour < SunsetTime; }
	}

	public bool IsNight
	{
		get { return !IsDay; }
	}

	// Sky parameter files are not read.
	public void LoadParameters(string xml)
	{
	}

	protected void Awake()
	{
		Instance = this;
	}

	protected void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	protected void Update()
	{
		if (OverrideTimeCycleFunc != null)
			Cycle.DateTime = OverrideTimeCycleFunc();
	}
}
