/*
 * Plays an intro scroll on a UIScrollBar each time the object is enabled. It sets the bar to the
 * curve value at startScroll, disables the button colliders under buttonParent and clears
 * GarbageCollector's shouldUnfreezeUI. After delay seconds it animates the bar along percentCurve
 * over totalTime, then re-enables the colliders and sets the flag again.
 */
using UnityEngine;
using System.Collections;

public class TweenToolsPrescroll : MonoBehaviour {
	public float totalTime;
	public AnimationCurve percentCurve;

	public GameObject buttonParent;

    public float delay = .5f;
    public float startScroll;

	UIScrollBar scrollbar;
	// Use this for initialization
	void OnEnable () {
		scrollbar = GetComponent<UIScrollBar>();
        StartCoroutine("IntroScroll");
	}

    IEnumerator IntroScroll()
    {

        scrollbar.value =percentCurve.Evaluate(startScroll);
        if (GarbageCollector.instance)
        {
            GarbageCollector.instance.shouldUnfreezeUI = false;
        }
        foreach(BoxCollider buttonCollider in buttonParent.GetComponentsInChildren<BoxCollider>())
        {
            buttonCollider.enabled = false;
        }

        yield return new WaitForSeconds(delay);
        float currentTime = 0;
        // With totalTime at zero or below the loop is skipped and the bar keeps its start value;
        // the last input stays below 1, so the curve's end value may not be reached exactly.
        while(currentTime < totalTime)
        {
            // The curve input rises from startScroll to 1 over totalTime. With startScroll 0.2 and
            // totalTime 2, it is 0.6 after one second.
            float eval = startScroll +(currentTime/totalTime*(1-startScroll));
            scrollbar.value = percentCurve.Evaluate(eval);
            currentTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Without includeInactive, colliders on inactive children are not found here, so they are
        // left as they are.
        foreach (BoxCollider buttonCollider in buttonParent.GetComponentsInChildren<BoxCollider>())
        {
            buttonCollider.enabled = true;
        }
        
        if (GarbageCollector.instance)
        {
            GarbageCollector.instance.shouldUnfreezeUI = true;
        }
    }
	
}
