using UnityEngine;

/// <summary>
/// Play speed levels, each with its own localized label keys.
/// </summary>
[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataPlaySettings", fileName = "New DataPlaySettings")]
    public class DataPlaySettings : BaseDataSheetHandle
    {
        /// <summary>
        /// Gets or sets the speed of the timescale per second.
        /// </summary>
        /// <remarks>
        /// This value can be 2   -   This mean that this timescale will go 2x
        /// faster than the normal timescale.
        /// </remarks>
        public float timeScale;

        /// <summary>
        /// Gets the localized value keys.
        /// </summary>
        public string timeScaleKeys;

        /// <summary>
        /// Gets or sets the growth speed of the plant in seconds.
        /// </summary>
        public float plantGrowthSpeed;

        /// <summary>
        /// Gets the localized value keys.
        /// </summary>
        public string plantGrowthSpeedKeys;

        /// <summary>
        /// Gets or sets the speed of the field stats in seconds.
        /// </summary>
        public float fieldStatsSpeed;

        /// <summary>
        /// Gets the localized value keys.
        /// </summary>
        public string fieldStatsSpeedKeys;
    }
