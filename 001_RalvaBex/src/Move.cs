using UnityEngine;

public class Move : MonoBehaviour
{
    public Vector3 Delta;

    // Use this for initialization
    void Start ()
    {
        // Requires a Rigidbody; the push is applied once as an impulse when the object starts.
        GetComponent<Rigidbody>().AddForce(Delta, ForceMode.Impulse);
    }
}
