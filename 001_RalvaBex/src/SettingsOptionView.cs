/*
 * Base for the right-side views of a settings row: SetViewData stores the row data and shows the
 * container, and Disable hides it. As a plain serializable class it gets Update calls only when
 * SettingsContentRight forwards them.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class SettingsOptionView
{
    protected SettingsCellData data;

    public GameObject objectContainer;

    public virtual void SetViewData(SettingsCellData data, bool isRefresh)
    {
        this.data = data;
        objectContainer.SetActive(true);
    }

    public void Disable()
    {
        objectContainer.SetActive(false);
    }

    public virtual void OnSelect() {}

    public virtual void OnDeselect() {}

    public virtual void Update() {}
}
