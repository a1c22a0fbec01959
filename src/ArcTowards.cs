/*
 * Steers an object in 3D along a curve toward its target. Each frame its forward vector turns
 * toward the target by at most speed*deltaTime radians, and the object then moves forward by that
 * same amount. Turn rate and travel speed therefore share one value.
 */
using UnityEngine;

/// <summary>
/// Used for directing a spawned object (such as a projectile) towards a target.
/// </summary>
public class ArcTowards : MonoBehaviour {

    public Transform targetTransform;
    public float speed = 3f;

    private Transform thisTranform;
    private float step;

    // Use this for initialization
    void Awake () {
        thisTranform = GetComponent<Transform>();
    }
    
    void Update () {
        MoveInArc();
    }

    /// <summary>
    /// Helps the object smooth out, adjusting its velocity towards the target.
    /// </summary>
    void MoveInArc()
    {
        var targetDir = targetTransform.position - thisTranform.position;

        step = speed * Time.deltaTime;
        var dir = Vector3.RotateTowards(thisTranform.forward, targetDir, step, 0.0f);
        // Visible only in the editor's scene view, as a debugging aid.
        Debug.DrawRay(thisTranform.position, dir, Color.yellow);

        thisTranform.rotation = Quaternion.LookRotation(dir);
        thisTranform.position += thisTranform.forward * step;
    }
}
