/*
 * Scrolls the camera through a mountain choke point. On each enable it disables the other camera
 * behaviors and snaps the main camera to startPoint, and each frame it translates along
 * moveDirection at the dragon's speed scaled by moveSpeedDampen.
 */
using UnityEngine;

public class MountainChokePointCamFollow : MonoBehaviour
{
    public Transform startPoint;
    public Transform endPoint;
    public float moveSpeed = 2.0f;
    public float moveSpeedDampen = 0.75f;
    public Vector3 moveDirection = new Vector3(1, 0.267f, 0);
    private DragonMovement dragonMovement;

    void Start()
    {
        dragonMovement = GameObject.FindWithTag("Player").GetComponent<DragonMovement>();
    }

    void OnEnable()
    {
        // In Unity OnEnable runs before Start, but Update does not, so dragonMovement is set
        // before MoveCamera first uses it.
        SetUp();
    }

    // Update is called once per frame
    void Update()
    {
        MoveCamera();
    }

    void SetUp()
    {
        GetComponent<DrawCameraBounds>().enabled = false;
        GetComponent<ZoneTransition>().enabled = false;

        Camera.main.transform.position = startPoint.position;
    }

    void MoveCamera()
    {
        // For example, a dragon speed of 10 with dampen 0.75 moves the camera 7.5 times
        // moveDirection per second.
        transform.Translate(moveDirection * (dragonMovement.moveSpeed * moveSpeedDampen) * Time.deltaTime);
    }
}
