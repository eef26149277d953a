/*
 * Adds a new component of type T and copies another component's members onto it.
 */
using UnityEngine;

public static class GameObjectUtils
{
    public static T AddComponent<T>(this GameObject go, T toAdd) where T : Component
    {
        return go.AddComponent<T>().GetCopyOf(toAdd);
    }
}
