/*
 * Each frame sets this object's world Euler angles to its own, except that the ticked axes are
 * taken from the original transform; with only copyYAxis set, for example, it keeps its x and z
 * and turns to the original's y.
 */
using UnityEngine;

public class RotationCopier : MonoBehaviour {

    //copy the rotation of {original transform} to this game object on update
	[SerializeField] private Transform original;

    [SerializeField] private bool copyXAxis;
    [SerializeField] private bool copyYAxis;
    [SerializeField] private bool copyZAxis;

    void Update ()
    {
        if(original == null)
        {
            return;
        }

        Vector3 toAdd = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);

        if (copyXAxis)
        {
            toAdd.x = original.eulerAngles.x;
        }

        if(copyYAxis)
        {
            toAdd.y = original.eulerAngles.y;
        }

        if(copyZAxis)
        {
            toAdd.z = original.eulerAngles.z;
        }

        transform.eulerAngles = toAdd;
	}
}
