/*
 * Steers a horse that always runs forward. Each frame Update turns the camera's direction into a
 * turn bias and watches the accelerometer for a shake that triggers a jump. FixedUpdate applies
 * the speed and turn through the Rigidbody and Animator.
 */
using UnityEngine;

public class HorseManualControl : HorseBase
{
    private Vector3 moveBias;
    private Rigidbody rigidBody;
    public float moveSpeed;
    public float turnSpeed;
    private Animator animator;
    public GameObject camera;
    public Collider FenceCollider;

    private float lowPassFilterFactor;
    private Vector3 lowPassValue = Vector3.zero;
    private Vector3 acceleration;
    private Vector3 deltaAcceleration;
    private float accelerometerUpdateInterval = 1.0f / 60.0f;
    private float lowPassKernelWidthInSeconds = 1.0f;
    private float shakeDetectionThreshold = 2.0f;

    // Use this for initialization
    void Start()
    {
        acceleration = Vector3.zero;

        animator = GetComponent<Animator>();
        rigidBody = GetComponent<Rigidbody>();
        // Squared because it is compared with sqrMagnitude: 2 becomes 4.
        this.shakeDetectionThreshold *= this.shakeDetectionThreshold;
        lowPassValue = Input.acceleration;
        // (1/60)/1 is about 0.0167, so the low-pass average moves about 1.7% toward each new
        // reading.
        lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
    }

    // Update is called once per frame
    void Update()
    {
        // The fence collider is off while jumping so the horse can pass it.
        FenceCollider.enabled = !this.isJumping;
        // The dot product lies in -1..1 and is used by RotateAround as degrees per physics step.
        moveBias.x = Vector3.Dot(this.transform.right, camera.transform.forward);

        moveBias.z = 1.0f;

        acceleration = Input.acceleration;
        lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
        // The difference from the slow average keeps only sudden changes.
        deltaAcceleration = acceleration - lowPassValue;

        if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
        {
            Debug.Log("Shake event detected at time " + Time.time);
            animator.SetTrigger("jump");
        }
    }

    private void FixedUpdate()
    {
        Vector3 movement = this.transform.forward * moveSpeed * moveBias.z * Time.fixedDeltaTime;
        rigidBody.velocity = this.transform.forward * moveSpeed * moveBias.z * Time.fixedDeltaTime;

        this.transform.RotateAround(this.transform.position, this.transform.up, moveBias.x);
        animator.SetFloat("moveSpeed", rigidBody.velocity.magnitude);
        animator.SetFloat("turnSpeed", moveBias.x);
    }
}
