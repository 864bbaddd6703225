// Stand-in for NGUI's tweeners (global namespace): an enabled UITweener plays once from `from` to `to` over its
// duration, linearly, then switches itself off; TweenScale applies the value to the local scale.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float mFactor;

	public void ResetToBeginning()
	{
		mFactor = 0f;
		Sample(0f);
	}

	public void PlayForward() { enabled = true; }

	void Update()
	{
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.deltaTime / duration) : 1f;
		Sample(mFactor);
		if (mFactor >= 1f) enabled = false;
	}

	protected abstract void Sample(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor) { transform.localScale = from * (1f - factor) + to * factor; }
}
