/*
 * A button that loads the scene at build index 1 on click or when Escape is pressed, and that
 * deactivates itself when ContainerSceneSelect.isInContainer is false.
 */
using UnityEngine;

public class ReturnToContainerButton : MonoBehaviour {

	// Use this for initialization
    public void OnEnable()
    {
        Debug.Log("Is in container: " + ContainerSceneSelect.isInContainer);
        if (ContainerSceneSelect.isInContainer == false)
        {
            // An inactive object gets no Update, so Escape also does nothing outside the
            // container.
            this.gameObject.SetActive(false);

            return;
        }
    }

    void Start()
    {
        
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClick();
        }
    }

    public void OnClick()
	{
        Application.LoadLevel(1);
	}

}
