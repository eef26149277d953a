/*
 * Uses reflection to copy one component onto another of the exact same runtime type. It copies
 * writable public and non-public instance properties first, then the instance fields. It returns
 * the target as T, or null when the types differ. Property setters that throw are skipped
 * silently.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class ComponentUtils
{
    public static T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        Type type = comp.GetType();
        if (type != other.GetType()) return null; // type mis-match
        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField | BindingFlags.GetProperty | BindingFlags.SetProperty;
        PropertyInfo[] pinfos = type.GetProperties(flags);
        foreach (PropertyInfo pinfo in pinfos)
        {
            if (pinfo.CanWrite)
            {
                try
                {
                    pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                }
                catch { }
            }
        }
        FieldInfo[] finfos = type.GetFields(flags);
        foreach (FieldInfo finfo in finfos)
        {
            finfo.SetValue(comp, finfo.GetValue(other));
        }
        return comp as T;
    }
}
