/*
 * Each LateUpdate, turns this object toward a target. Smooth mode eases its forward axis toward
 * the target. Otherwise it snaps its back axis onto the target and fades an internal alpha by
 * distance.
 */
using UnityEngine;


[AddComponentMenu("Camera-Control/Smooth Look At CS")]
public class SmoothLookAt : MonoBehaviour
{
    public Transform target;
    public float damping = 6.0f;
    public bool smooth = true;
    public float minDistance = 10f;
    public string property = string.Empty;

    float alpha = 1f;
    Color color;

    Transform _myTransform;

    void Awake()
    {
        _myTransform = transform;
    }

    void Start()
    {
    }

    void Update()
    {

    }

    void LateUpdate()
    {
        // LateUpdate runs after every Update of the frame, so the target's position reflects its
        // movement this frame.
        if (target)
        {
            if (smooth)
            {
                // Look at and dampen the rotation
                var rotation = Quaternion.LookRotation(target.position - _myTransform.position);
                // Slerp covers a share of the remaining angle each frame; at 60 fps with damping
                // 6, t is 0.1, so 10% of the gap closes.
                _myTransform.rotation = Quaternion.Slerp(_myTransform.rotation, rotation, Time.deltaTime * damping);
            }
            else
            {
                // This maps negative Z, not forward, onto the direction to the target, so the
                // object's back faces the target with no easing.
                _myTransform.rotation = Quaternion.FromToRotation(-Vector3.forward, (new Vector3(target.position.x, target.position.y, target.position.z) - _myTransform.position).normalized);
                float dis = Vector3.Distance(target.position, _myTransform.position);
                // Within minDistance alpha eases toward 0, otherwise toward 1, closing about
                // 2·deltaTime of the gap each frame.
                if (dis < minDistance)
                {
                    alpha = Mathf.Lerp(alpha, 0f, Time.deltaTime * 2f);
                }
                else
                {
                    alpha = Mathf.Lerp(alpha, 1f, Time.deltaTime * 2f);
                }
            }
        }
    }

    public static void LookAtSmooth(Transform looker, Vector3 targetPos, float dampingValue)
    {
        var rotation = Quaternion.LookRotation(targetPos - looker.position);
        looker.rotation = Quaternion.Slerp(looker.rotation, rotation, Time.deltaTime * dampingValue);
    }
}
