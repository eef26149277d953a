using UnityEngine;

/// <summary>
/// The player group's input component; it holds nothing the game reads.
/// </summary>
public class PlayerInputHandler : MonoBehaviour
{
}
