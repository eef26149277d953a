/*
 * MonoBehaviour with empty Start and Update; WeatherForecast disables it when it starts.
 */
using TMPro;
using UnityEngine;

public class ThunderSystem : MonoBehaviour
{
    #region Unity

    private void Start()
    {
    }

    private void Update()
    {
    }

    #endregion Unity

    #region Public

    #endregion Public

    #region Private

    #endregion Private
}
