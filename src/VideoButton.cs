/*
 * A click toggles a recording flag and sets the UIButton's default colour to red while it is set
 * and white once cleared; disabling the object clears it.
 */
using UnityEngine;

public class VideoButton : MonoBehaviour {
	public bool isRecording = false;

	void OnClick()
	{
		if (!isRecording)
		{
			StartRecording ();
		} else 
		{
			StopRecording ();
		}

	}

	void StartRecording()
	{
		isRecording = true;
		GetComponent<UIButton>().defaultColor = Color.red;
	}

	void StopRecording()
	{
		if (isRecording) {
			isRecording = false;
			GetComponent<UIButton> ().defaultColor = Color.white;
		}
	}

	void OnDisable()
	{
		StopRecording ();
	}
}
