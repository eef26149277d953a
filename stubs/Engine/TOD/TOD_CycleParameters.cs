// Stand-in for TOD_CycleParameters: the date and the fractional hour of the sky's cycle.
using System;

[Serializable]
public class TOD_CycleParameters
{
	public float Hour = 12f;
	public int Day = 1;
	public int Month = 1;
	public int Year = 2000;

	public DateTime DateTime
	{
		get { return new DateTime(Year, Month, Day).AddHours(Hour); }
		set
		{
			Year = value.Year;
			Month = value.Month;
			Day = value.Day;
			Hour = (float)value.TimeOfDay.TotalHours;
		}
	}
}
