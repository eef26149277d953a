/*
 * Each frame copies the chosen world axes of another transform onto this one and keeps the rest.
 * With only copyYAxis set, this object keeps its X and Z but matches the original's height.
 */
using UnityEngine;

public class PositionCopier : MonoBehaviour
{
    [SerializeField]
    private Transform original;
    [SerializeField]
    private bool copyXAxis;
    [SerializeField]
    private bool copyYAxis;
    [SerializeField]
    private bool copyZAxis;

    private void Update()
    {
        if (original == null)
            return;
        Vector3 newPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        if (copyXAxis)
        {
            newPos.x = original.position.x;
        }
        if (copyYAxis)
        {
            newPos.y = original.position.y;
        }
        if (copyZAxis)
        {
            newPos.z = original.position.z;
        }
        transform.position = newPos;
    }
}
