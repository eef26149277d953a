/*
 * Each frame, when a FarmlandManager exists, samples the ground height at this object's x/z
 * position and draws a yellow upward debug ray there that lasts 100 seconds.
 */
using UnityEngine;

public class HeightSampler : MonoBehaviour
{
    private void Update()
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists) return;

        Vector3 position = transform.position;
        position.y = SingleSceneSingleton<FarmlandManager>.Instance.GetHeightByPosition(position);

        Debug.DrawRay(position, Vector3.up, Color.yellow, 100f, false);
    }
}
