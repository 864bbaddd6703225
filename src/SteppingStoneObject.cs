/*
 * A draggable stone that spins around Y while unplaced and follows the finger in the layer 11 UI
 * camera's view. When the drag ends, it converts its position into the main camera's world. It
 * then tweens for one second to the spot supplied by ActivityManager and reports StonePlaced when
 * the tween completes. Handlers are attached in OnEnable and detached in OnDisable, so a disabled
 * stone receives no gestures.
 */
using UnityEngine;

public class SteppingStoneObject : MonoBehaviour
{
    bool isPlaced;
    float degreesPerSec = 30f;
    Camera uiCam;
    bool pickedUp;
    GoTweenConfig config = new GoTweenConfig();

    void OnEnable()
    {
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
        config.onCompleteHandler += OnTweenComplete;

        uiCam = NGUITools.FindCameraForLayer(11);
    }

    void OnDisable()
    {
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
        config.onCompleteHandler -= OnTweenComplete;
    }

    /// <summary>
    /// Records the pickup only when the gesture started on this object.
    /// </summary>
    public void On_DragStart(Gesture g)
    {
        if (!g.pickObject)
        {
            return;
        }
        if (g.pickObject != gameObject)
        {
            return;
        }
        pickedUp = true;
    }

    public void On_DragEnd(Gesture g)
    {
        if (!g.pickObject)
        {
            return;
        }
        // isPlaced makes the drop happen once; afterward drags and drops are ignored and the spin
        // stops.
        if (!isPlaced && g.pickObject == gameObject)
        {
            gameObject.layer = LayerMask.NameToLayer("Default");
            Camera uiCam = NGUITools.FindCameraForLayer(11);
            // The stone's screen point under the UI camera is fed to the main camera. Twice the
            // main camera's forward vector is first subtracted from that point.
            var uiPos = uiCam.WorldToScreenPoint(transform.position);

            transform.position = Camera.main.ScreenToWorldPoint(uiPos - Camera.main.transform.forward * 2f);

            gameObject.layer = LayerMask.NameToLayer("Default");
            isPlaced = true;

            var location = ActivityManager.Instance.StoneLocation();
            Vector3 endPosition = location.position;
            // The tween config is shared with OnEnable's completion handler, so OnTweenComplete
            // fires when this one-second move ends.
            config.addTweenProperty(new PositionTweenProperty(endPosition, false, false));
            Go.to(transform, 1f, config);
            ActivityManager.Instance.PlayToneDown();
        }
    }

    void OnTweenComplete(AbstractGoTween tween)
    {
        ActivityManager.Instance.StonePlaced();
        Debug.Log("Stone placed!");
    }

    public void On_Drag(Gesture g)
    {

        if (!g.pickObject)
        {
            return;
        }
        if (!isPlaced && g.pickObject == gameObject)
        {
            // The finger's normalized position is used as viewport coordinates while z stays the
            // same, keeping the stone at its depth under the UI camera.
            transform.position = uiCam.ViewportToWorldPoint(new Vector3(g.NormalizedPosition().x, g.NormalizedPosition().y, transform.position.z));
        }
    }

    void Update()
    {
        if (!isPlaced)
        {
            // Multiplying by a per-frame Euler step spins the stone at 30 degrees per second about
            // its local Y.
            gameObject.transform.rotation *= Quaternion.Euler(0f, degreesPerSec * Time.deltaTime, 0f);
        }
    }
}
