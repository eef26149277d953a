/*
 * Each frame copies Target's world position and rotation onto this object while Target exists.
 */
using UnityEngine;

public class CopyTransform : MonoBehaviour {
    public Transform Target;

    private void Update() {
        if (Target) {
            transform.position = Target.position;
            transform.rotation = Target.rotation;
        }
    }
}
