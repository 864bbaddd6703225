/*
 * Makes a food item in the NGUI food panel spin in place until the player drags it upward with
 * EasyTouch. Once the drag rises more than raisedThreshold pixels, the item leaves its scroll view
 * and follows the finger. Released below that height, it snaps back into the grid. Released above
 * it, it is moved from UI-camera space into the main camera's world and tweened in front of the
 * character. When the tween completes, it is handed to ActivityManager.FeedingTime. After it is
 * sent, canBeSelected stays false, which stops the spin and any further picking.
 */
using UnityEngine;

public class FoodObjectUI : MonoBehaviour
{
    private bool isSelected = false;
    private bool canBeSelected = true;
    private float degreesPerSec = 30.0f;
    private float raisedThreshold = 50.0f;

    /// <summary>
    /// One tween config is reused; its completion handler is attached in OnEnable and removed in
    /// OnDisable.
    /// </summary>
    private GoTweenConfig config = new GoTweenConfig();

    void OnEnable()
    {
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
        EasyTouch.On_SimpleTap += On_SimpleTap;

        config.onCompleteHandler += OnTweenComplete;

        if(!TypedSingleton<IAPManager>.Instance.isFreemium)
            PrepaintTexture();
    }
    void OnDisable()
    {
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
        EasyTouch.On_SimpleTap -= On_SimpleTap;

        config.onCompleteHandler -= OnTweenComplete;
    }

    void PrepaintTexture()
    {
        GetComponent<Renderer>().material.SetTexture("_ColouringTex", TypedSingleton<IAPManager>.Instance.fullAlpha);
    }

    public void On_SimpleTap (Gesture g)
    {
    }

    public void On_DragStart(Gesture g)
    {
        if(g.pickObject == null)
            return;

        // Every food item receives every EasyTouch drag, so each checks that the picked object is
        // itself.
        if (g.pickObject == gameObject && canBeSelected)
        {
            transform.parent.GetComponent<UIDragScrollView>().enabled = true;
            isSelected = true;
        }
    }

    public void On_DragEnd(Gesture g)
    {
        if (canBeSelected)
        {
            transform.parent.GetComponent<UIDragScrollView>().enabled = true;
        }

        if(isSelected)
        {
            //if dragged less than 50pix up, snap back to original position
            if((g.position.y - g.startPosition.y) < raisedThreshold)
            {
                // A zero local position puts the item back at its spacer parent, and the grid two
                // levels up lays the spacers out again.
                transform.localPosition = Vector3.zero;
                isSelected = false;
                transform.parent.parent.GetComponent<UIGrid>().Reposition();
                return;

            }

            //if dragged higher up, feed that foodstuff
            gameObject.transform.parent = null;

            // A small upward offset applied to the tween target.
            Vector3 offsetToCenter = new Vector3(0,0.05f, 0);

            // Layer 11 is the UI layer; its camera's screen point is projected into
            // the main camera's world.
            Camera curCam = NGUITools.FindCameraForLayer(11);
            // The point is taken to screen space through the UI camera and back into world space
            // through the main camera, then the layer is set to Default so the main camera renders
            // it.
            Vector3 screenPos = curCam.WorldToScreenPoint(transform.position);
            transform.position = Camera.main.ScreenToWorldPoint(screenPos - (Camera.main.transform.forward*3));
            gameObject.layer = LayerMask.NameToLayer("Default");

            // From here the item stays unselectable, so Update stops rotating it and later drags
            // no longer select it.
            canBeSelected = false;

            ActivityManager.Instance.HideFoodPanel();

            // The target lies 3 units in front of the character, raised by the character's
            // foodHeightOffset plus offsetToCenter.
            Vector3 initialPos = ActivityManager.Instance.character.transform.position + (ActivityManager.Instance.character.transform.forward * 3) + (Vector3.up * ActivityManager.Instance.GetCharProps().foodHeightOffset) + offsetToCenter;

            // The path to get to that player Vector
            config.addTweenProperty(new PositionTweenProperty(initialPos, false, false ));
            // Tweens to the target over 1 second; on completion OnTweenComplete runs through the
            // shared config.
            var tween = Go.to(transform, 1, config);

            ActivityManager.Instance.PlayToneDown();

        }
        isSelected = false;
    }

    void OnTweenComplete(AbstractGoTween tween)
    {
        // A Rigidbody with all constraints frozen and no gravity is added before the item is
        // handed to FeedingTime.
        Rigidbody rgbody = gameObject.AddComponent<Rigidbody>();
        rgbody.useGravity = false;
        rgbody.constraints = RigidbodyConstraints.FreezeAll;
      
        ActivityManager.Instance.FeedingTime(gameObject);
    }

    public void On_Drag(Gesture g)
    {
        Camera curCam = NGUITools.FindCameraForLayer(11);

        //if hasn't been draged higer  than 50pix, return
        if ((g.position.y - g.startPosition.y) < raisedThreshold)
            return;

        //disable parent's scroll view if object is selected
        Transform parent = transform.parent;
        // Once the item has been sent off it has no parent, hence the null check.
        if(parent) 
        {
            UIDragScrollView scrollView = parent.GetComponent<UIDragScrollView>();
            if(scrollView)
            {
                scrollView.enabled = false;
            }
        }
        
        if(isSelected)
        {
            // The finger's viewport position is mapped at a depth equal to the item's current z,
            // so it follows the finger without changing that depth.
            transform.position = curCam.ViewportToWorldPoint(new Vector3(g.NormalizedPosition().x, g.NormalizedPosition().y, transform.position.z));
        }
            
    }

	void Update()
	{
        if (canBeSelected)
        {
            // Turns about the Y axis at 30 degrees per second, scaled by frame time so the speed
            // does not depend on frame rate.
            gameObject.transform.rotation *= Quaternion.Euler(0f, degreesPerSec * Time.deltaTime, 0f);
        }
    }
}
