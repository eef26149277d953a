/*
 * Holds one control wheel entry: identifier, localization keys, active flag and an action. exists
 * marks whether the entry carries data; the parameterless constructor and ClearData leave it
 * false, and SetData sets it true.
 */
using System;

public class WheelItemData
{
    public bool exists;
    public string identifier;
    public string iconKey;
    public string titleKey;
    public string descriptionKey;
    public bool isActive;
    /// <summary>
    /// Takes an Action argument; the wheel view invokes it with null.
    /// </summary>
    public System.Action<System.Action> action;

    public WheelItemData()
    {
        exists = false;
    }

    public WheelItemData(string identifier, string iconKey, string titleKey, string descriptionKey, bool isActive, System.Action<System.Action> action = null)
    {
        SetData(identifier, iconKey, titleKey, descriptionKey, isActive, action);
    }

    public void ClearData()
    {
        exists = false;
        identifier = null;
        iconKey = null;
        titleKey = null;
        descriptionKey = null;
        isActive = false;
        action = null;
    }

    /// <summary>
    /// Copies only exists, identifier and isActive from other. The keys and action become null
    /// rather than copied.
    /// </summary>
    public void CopyData(WheelItemData other)
    {
        exists = other.exists;
        identifier = other.identifier;
        iconKey = null;
        titleKey = null;
        descriptionKey = null;
        isActive = other.isActive;
        action = null;
    }

    public void SetData(string identifier, string iconKey, string titleKey, string descriptionKey, bool isActive, System.Action<System.Action> action = null)
    {
        this.exists = true;
        this.identifier = identifier;
        this.iconKey = iconKey;
        this.titleKey = titleKey;
        this.descriptionKey = descriptionKey;
        this.isActive = isActive;
        this.action = action;
    }
}
