/*
 * Steers the object toward oasisPosition once goFindOasis is set. Each frame it turns toward the
 * target, capped by maxTurnPerSecond, and moves forward at speed while playing Walk. Within one
 * unit it stops and plays Eat.
 */
using UnityEngine;

public class TigerController : MonoBehaviour
{
    public Vector3 oasisPosition;
    public bool goFindOasis = false;
    public float maxTurnPerSecond = 90f;
    public float speed = 0.4f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (goFindOasis && transform.position != oasisPosition)
        {
            Debug.DrawLine(transform.position, oasisPosition);
            Vector3 towardsOasis = oasisPosition - transform.position;
            if (towardsOasis.magnitude > 1)
            {
                Debug.DrawRay(transform.position, towardsOasis, Color.magenta);
                Debug.DrawRay(transform.position, transform.forward, Color.blue);
                // The direction is never zero here, because the distance is over one unit.
                Quaternion targetRot = Quaternion.LookRotation(oasisPosition - transform.position);
                Quaternion startRot = transform.rotation;
                // The turn is capped at maxTurnPerSecond, whatever the frame rate.
                Quaternion rot = Quaternion.RotateTowards(startRot, targetRot, maxTurnPerSecond * Time.deltaTime);
                transform.rotation = rot;

                // Movement follows the new facing rather than the straight line, so the tiger
                // walks an arc while turning; at speed 0.4 and 60 fps it moves about 0.0067 units
                // per frame.
                transform.position += transform.forward * speed * Time.deltaTime;
                GetComponent<Animation>().CrossFade("Walk", .5f);
            }
            else
            {
                // Within one unit no more movement happens, and the cross-fade to Eat is repeated
                // every frame.
                GetComponent<Animation>().CrossFade("Eat", .5f);
            }
        }
    }
}
