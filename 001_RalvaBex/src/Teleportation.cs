/*
 * Debug helper that moves the player's vehicle between preset target points when T is pressed.
 * Update keeps looking for a CarController and collects every Rigidbody under its parent,
 * including inactive ones. Each press advances to the next target and shifts all those bodies by
 * the same offset while zeroing their motion.
 */
using UnityEngine;

public class Teleportation : MonoBehaviour
{
    [SerializeField]
    private CarController player;
    [SerializeField]
    private Transform[] targets;

    private Vector3 basePosition;
    private Rigidbody[] playerRbs;
    private int index;

    private void Start()
    {
        index = 0;
    }

    private void Update()
    {
        if (player == null)
        {
            player = FindObjectOfType<CarController>();
            if (player != null)
            {
                // Bodies are gathered from the parent, so parts that are siblings of the
                // controller move too.
                playerRbs = player.transform.parent.GetComponentsInChildren<Rigidbody>(true);
            }
        }
        else if (playerRbs == null)
        {
            playerRbs = player.transform.parent.GetComponentsInChildren<Rigidbody>(true);
        }

        if (Input.GetKeyDown(KeyCode.T) && targets != null && targets.Length > 0 && player != null)
        {
            // The index increments before teleporting, so with three targets the order is 1, 2, 0,
            // 1. The first press never goes to target 0 unless there is only one target.
            index++;
            if (index > targets.Length-1)
            {
                index = 0;
            }
            
            Teleport();
        }
    }

    private void Teleport()
    {
        // The offset is measured from the controller's transform to the target.
        Vector3 offset = targets[index].position - player.transform.position;
        foreach(Rigidbody rb in playerRbs)
        {
            // Zeroing the velocities stops the vehicle from carrying its old momentum into the new
            // spot.
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            // Every body moves by the same offset, so the parts keep their places relative to each other.
            rb.position = rb.transform.position + offset;
        }
    }
}
