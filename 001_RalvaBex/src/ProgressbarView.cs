/*
 * Shows a numeric setting as a slider bounded by the option's min and max, with a text readout and
 * left and right buttons. Slider changes are rounded, written back to the cell data as a string
 * and displayed. The buttons move the slider by 5% of its range, and while the row is selected the
 * primary player's horizontal axis moves it continuously.
 */
using System;
using System.Globalization;
using Rewired;
using TMPro;
using TSInput;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ProgressbarView : SettingsOptionView
{
    [SerializeField]
    private TextMeshProUGUI textCurrentValue;
    [SerializeField]
    private Slider slider;
    [SerializeField]
    private Button buttonLeft;
    [SerializeField]
    private Button buttonRight;

    [HideInInspector]
    public bool ShowPercentage;

    private float[] cachedMinMax;
    private bool isSelected;

    public override void SetViewData(SettingsCellData data, bool isRefresh)
    {
        base.SetViewData(data, isRefresh);

        cachedMinMax = data.GetProgressMinMax();

        float valueCurrent;
        // Read in the current culture, as OnValueChanged and the settings configurations write it.
        // A value that fails to parse leaves zero, which the slider then clamps into its range.
        float.TryParse(data.CurrentValue, NumberStyles.Any, CultureInfo.CurrentCulture, out valueCurrent);
        SetTextValue(valueCurrent);

        if(slider != null)
        {
            slider.minValue = cachedMinMax[0];
            slider.maxValue = cachedMinMax[1];
            slider.value = valueCurrent;
        }

        // Listeners are attached only on first setup. On that call the slider value above is
        // assigned before any listener exists, so nothing is written back; on a refresh the
        // existing listener runs if the value changed.
        if(!isRefresh)
        {
            if(slider != null)
            {
                slider.onValueChanged.AddListener((float val) => OnValueChanged(val));
            }

            if(buttonLeft != null)
            {
                buttonLeft.onClick.AddListener(() => OnValueDecreaseClick());
            }

            if(buttonRight != null)
            {
                buttonRight.onClick.AddListener(() => OnValueIncreaseClick());
            }
        }
    }

    public override void Update()
    {
        base.Update();

        if(isSelected)
        {
            // Moves 20% of the range per second of real time, ignoring time scale, with a 0.2 dead
            // zone on the axis. At 60 frames per second that is about 0.0033 per frame, so a full
            // sweep takes five seconds.
            float delta = 0.2f * Time.unscaledDeltaTime;
            float raw = primaryPlayer.GetAxisRaw("UIHorizontal");

            if(raw > 0.2f)
            {
                OnValueIncrease(delta);
            }
            else if(raw < -0.2f)
            {
                OnValueDecrease(delta);
            }
        }
    }

    private void SetTextValue(float value)
    {
        // Percent values print as they are, e.g. 75%; others use two decimals in the current
        // culture, e.g. 0.5 becomes 0.50.
        var newText = ShowPercentage ? value.ToString() + "%" : value.ToString("N2");
        GUIUtil.SetText(textCurrentValue, newText);
    }

    private void OnValueChanged(float newValue)
    {
        // Percent settings store whole numbers and others two decimals, e.g. 0.456 is stored as
        // "0.46". The comparison below stops CurrentValue from firing its callback when the
        // rounded text has not changed.
        if(ShowPercentage)
        {
            newValue = (float)Math.Round(newValue);
        }
        else
        {
            newValue = (float)Math.Round(newValue, 2);
        }

        var newValueString = newValue.ToString();

        if(data != null && data.CurrentValue != newValueString)
        {
            data.CurrentValue = newValueString;
        }

        SetTextValue(newValue);
    }

    public void OnValueIncreaseClick()
    {
        OnValueIncrease(0.05f);
    }

    public void OnValueDecreaseClick()
    {
        OnValueDecrease(0.05f);
    }

    public void OnValueIncrease(float amount)
    {
        // Unity maps normalizedValue from 0..1 onto the slider range and clamps it, so a step past
        // either end stops at the bound.
        slider.normalizedValue += amount;
    }

    public void OnValueDecrease(float amount)
    {
        slider.normalizedValue -= amount;
    }

    public override void OnSelect()
    {
        isSelected = true;
        base.OnSelect();
    }

    public override void OnDeselect()
    {
        isSelected = false;
        base.OnDeselect();
    }

    private Player primaryPlayer { get { return TSInputManager.Instance.GetPrimaryPlayer(); } }
}
