/*
 * Tracks how far this transform has moved and turns it about the vertical axis to face a smoothed
 * direction of travel, drawing each step as a debug line.
 */
using UnityEngine;

public class FarmlandLineBrushPoint : MonoBehaviour
{
    private const float smoothing = .5f;

    public float Distance { get; private set; }

    private void Awake()
    {
        this.previousPosition = this.transform.position;
        this.velocity = Vector3.zero;
        this.Distance = 0;
    }

    private void Update()
    {
        if(this.transform.hasChanged)
        {
            // Colour flips every 5 units of distance travelled, giving a dashed trail.
            Debug.DrawLine(this.previousPosition, this.transform.position, (Distance % 10) < 5 ? Color.black : Color.white, 1, false);
            float distance = (this.transform.position - this.previousPosition).magnitude;
            float weight = Mathf.Exp(-distance / smoothing);
            this.Distance += distance;

            // The weight is exp(-step/0.5): a 0.5 step gives about 0.37, so 37% old velocity is
            // kept, and short jittery steps barely turn the heading.
            this.velocity = Vector3.Lerp(this.transform.position - this.previousPosition, this.velocity, weight);
            float angle = Mathf.Atan2(velocity.x, velocity.z);
            this.transform.rotation = Quaternion.Euler(0, angle * Mathf.Rad2Deg, 0);

            this.previousPosition = this.transform.position;
            // Cleared after the rotation is set, since that assignment raises the flag too and
            // would otherwise retrigger every frame.
            this.transform.hasChanged = false;
        }
    }

    private Vector3 previousPosition;
    private Vector3 velocity;
}
