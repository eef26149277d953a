/*
 * Requires a CropChunk on the same object and declares fields for it and for a coroutine handle.
 */
using UnityEngine;

[RequireComponent(typeof(CropChunk))]
public class PositionCompressionTest : MonoBehaviour
{
    CropChunk cc;
    Coroutine testRoutine;
}
