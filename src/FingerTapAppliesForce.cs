/*
 * Lets a physics object be pushed by a finger tap or carried around by a finger drag, using the
 * FingerGestures tap and drag events. OnEnable subscribes to those events only if no colouring is
 * required, no ColouringManager exists, or the chosen picture has already been coloured. A tap or
 * drag start casts a ray from the main camera and acts only if the hit collider is this object's
 * own. Drag begin sets isbeingMoved and makes the body kinematic, drag move steers it with
 * MovePosition, and drag end hands it back to gravity.
 */
using UnityEngine;

public class FingerTapAppliesForce : MonoBehaviour 
{
	public ColouringManager.PictureId pictureId;
	public bool requiresColouring = false;

    public bool dragMovesCameraDepth = false;
    private bool isbeingMoved = false;

    public float dragCameraDepth = 1;
    public float force = 10.0f;


	void OnEnable()
	{
        // With no ColouringManager the colouring check is dropped, so the handlers always
        // subscribe and the Instance call on the next condition is skipped by short-circuit
        // evaluation.
        if (TypedSingleton<ColouringManager>.Instance == null)
            requiresColouring = false;
        

		if (!requiresColouring || TypedSingleton<ColouringManager>.Instance.GetColouredPicture((int) pictureId) !=null)
        {
		    FingerGestures.OnTap += OnFingerTap;
			FingerGestures.OnDragBegin += FingerGestures_OnDragBegin;
            FingerGestures.OnDragMove += FingerGestures_OnDragMove;
            FingerGestures.OnDragEnd += FingerGestures_OnDragEnd;
        }
	}

    void OnDisable()
	{
        // Removing a handler that was never added does nothing in C#, so this is harmless when
        // OnEnable skipped subscribing.
        FingerGestures.OnTap -= OnFingerTap;
        FingerGestures.OnDragBegin -= FingerGestures_OnDragBegin;
        FingerGestures.OnDragMove -= FingerGestures_OnDragMove;
        FingerGestures.OnDragEnd -= FingerGestures_OnDragEnd;
        // A drag that is still on ends here, since its drag-end event can no longer arrive.
        FingerGestures_OnDragEnd(Vector2.zero);
    }

	void OnFingerTap(Vector2 pos)
	{
		Camera uiCamera = Camera.main;
		if (uiCamera == null)
			return;

		Ray ray =  uiCamera.ScreenPointToRay(pos);

		RaycastHit hit;

		// Physics.Raycast reports the nearest hit, so another collider in front of this object
		// takes the tap and no force is applied.
		if (Physics.Raycast(ray, out hit, float.PositiveInfinity) && hit.collider == GetComponent<Collider>())
        {
            Debug.Log("Applying force to object: " + gameObject.name);

			Rigidbody body = GetComponent<Rigidbody>();

			// Half an up vector is added before normalising so the push also lifts: a
			// straight-ahead ray (0,0,1) becomes (0,0.5,1)/1.118 ≈ (0,0.447,0.894), about 27
			// degrees upward, and is then scaled by force at the hit point.
			Vector3 forceDirection = (ray.direction + Vector3.up * 0.5f).normalized;
			body.AddForceAtPosition(forceDirection * force, hit.point);
        }
	}


	void OnCollisionEnter(Collision collision)
	{
		
	}


	void FingerGestures_OnDragBegin(Vector2 fingerPos, Vector2 startPos)
	{
		Camera uiCamera = Camera.main;
		if (uiCamera == null)
			return;
		

		Ray ray =  uiCamera.ScreenPointToRay(startPos);
		
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit, float.PositiveInfinity) && hit.collider == GetComponent<Collider>())
		{
            isbeingMoved = true;
			

            // Kinematic with gravity off lets MovePosition in the drag move handler place the body
            // without physics pulling against it.
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().useGravity = false;

        }
		
		
		
	}

    void FingerGestures_OnDragMove(Vector2 fingerPos, Vector2 delta)
    {
        if (isbeingMoved)
        {
            Camera cam = Camera.main;
			if (cam == null)
				return;

            Rigidbody body= GetComponent<Rigidbody>();


            Plane camPlane = new Plane(cam.transform.forward, cam.transform.position);

            // The depth is either the fixed dragCameraDepth or the body's current distance from
            // the camera plane, so by default it stays at its present depth: an object 5 units in
            // front maps the finger to a point 5 units out.
            var distance = dragMovesCameraDepth ? dragCameraDepth : camPlane.GetDistanceToPoint(GetComponent<Rigidbody>().transform.position);
            var worldPosition = cam.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, distance));

            body.MovePosition(worldPosition);
        }
    }
    

    void FingerGestures_OnDragEnd(Vector2 fingerPos)
    {
        if (isbeingMoved)
        {
            Rigidbody body = GetComponent<Rigidbody>();

            body.isKinematic = false;
            body.useGravity = true;
            // Velocity is cleared so that after the drag the body falls from rest.
            body.velocity = Vector3.zero;
            isbeingMoved = false;

        }
    }

}
