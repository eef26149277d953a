/*
 * Declares a serializable subclass of SettingsOptionView that adds no members of its own.
 */
using FENRIREX;
using UnityEngine;
using TMPro;

[System.Serializable]
public class ButtonsView : SettingsOptionView
{
}
