/*
 * Blends all 16 matrix entries as a*(1-t)+b*t; t is not clamped.
 */
using UnityEngine;

public static class Matrix4x4Utils
{
    public static Matrix4x4 Lerp(Matrix4x4 a, Matrix4x4 b, float t)
    {
        Matrix4x4 ret = new Matrix4x4();
        float it = 1.0f - t;
        for (int i = 0; i < 16; ++i)
        {
            ret[i] = a[i] * it + b[i] * t;
        }

        return ret;
    }
}
