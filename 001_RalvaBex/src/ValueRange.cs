/*
 * A serializable pair of float bounds, a minimum and a maximum.
 */
using System;

[Serializable]
public struct ValueRange
{
    public float minValue;
    public float maxValue;
}
