/*
 * Spins the object by rotationPerSecond Euler degrees each second, independent of frame rate.
 */
using UnityEngine;

public class RotationPerFrame : MonoBehaviour
{
    #region PUBLIC
    public Vector3 rotationPerSecond;
    #endregion

    #region UNITY
    void Update()
    {
        transform.Rotate(rotationPerSecond * Time.deltaTime);
    }
    #endregion
}
