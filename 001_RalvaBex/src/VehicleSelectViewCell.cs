/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using System;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class VehicleSelectViewCell : MonoBehaviour {
}
