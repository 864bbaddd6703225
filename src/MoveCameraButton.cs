/*
 * Pans the main camera while the button is held. Pointer down starts the movement and pointer up
 * stops it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveCameraButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public Vector2 moveVector;
	public float speed = 60;

	bool moving;

	public void OnPointerDown(PointerEventData eventData)
	{
		moving = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		moving = false;
	}

	void Update()
	{
		if (moving) {
			// Scaling by deltaTime makes the pan moveVector times speed per second, whatever the
			// frame rate.
			MainCameraController.instance.Move (moveVector * speed * Time.deltaTime);
		}
	}
}
