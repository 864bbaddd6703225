using System.Collections;
using UnityEngine;

/// <summary>
/// The lab's tubes: plays one tube's flow at a time, and hands itself to the tube buttons.
/// </summary>
public class LabControl : MonoBehaviour {

	public PlayTubeAnim[] tubeButtons;
	/// <summary>
	/// Indexed by tube index.
	/// </summary>
	public Animator[] tubeFlows;
	public string flowState = "Flow";
	public float flowDuration = 2f;

	public bool tubeFlowActive;

	void Awake ()
	{
		foreach (PlayTubeAnim button in tubeButtons) {
			button.labControl = this;
		}
	}

	public void PlayTubeAnim (int tubeIndex)
	{
		if (tubeFlowActive || tubeIndex < 0 || tubeIndex >= tubeFlows.Length)
			return;
		StartCoroutine (RunFlow (tubeFlows [tubeIndex]));
	}

	IEnumerator RunFlow (Animator flow)
	{
		tubeFlowActive = true;
		flow.Play (flowState);
		yield return new WaitForSeconds (flowDuration);
		tubeFlowActive = false;
	}
}
