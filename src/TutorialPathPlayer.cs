/*
 * Moves this object, with its UISprite shown, along a looping on-screen path chosen by tutorial
 * type. PlayTutorial enables the sprite and starts the matching coroutine by name; StopTutorial
 * halts every coroutine and hides the sprite again. Each coroutine places the object at a viewport
 * point of uiCam's camera, waits a second, then moves it frame by frame and resets it to that
 * start point forever. Because positions come from viewport coordinates, the paths follow the
 * screen's proportions rather than fixed world values.
 */
using UnityEngine;
using System.Collections;

public class TutorialPathPlayer : MonoBehaviour {
    public enum TutorialType {
        foodTutorial,
        poopTutorial,
        cleanTutorial,
        obstacleTutorial
    }

    /// <summary>
    /// Assigned in Awake; if several instances wake, the last one to do so is kept.
    /// </summary>
    public static TutorialPathPlayer Instance;
    public UICamera uiCam;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Calling this again before StopTutorial starts a second coroutine that moves the same
    /// transform at the same time.
    /// </summary>
    public void PlayTutorial(TutorialType tutorialType) {

        Debug.Log("Start Tutorial");
        gameObject.GetComponent<UISprite>().enabled = true;
        if(tutorialType == TutorialType.foodTutorial) {
            StartCoroutine("PlayFoodTutorial");
        }
        if(tutorialType == TutorialType.poopTutorial) {
            StartCoroutine("PlayPoopTutorial");
        }
        if(tutorialType == TutorialType.cleanTutorial) {
            StartCoroutine("PlayCleanTutorial");
        }
        if(tutorialType == TutorialType.obstacleTutorial) {
            StartCoroutine("PlayObstacleTutorial");
        }
    }

    public void StopTutorial() {

        ActivityManager.Instance.tutorialStarted = true;
        // Stops every coroutine on this behaviour, not only the tutorial one, before hiding the
        // sprite.
        StopAllCoroutines();
        gameObject.GetComponent<UISprite>().enabled = false;
    }

    IEnumerator PlayFoodTutorial() {
        
        // The viewport z is a distance from the camera, so -1 places the start one unit behind it;
        // target points use z 0, and only their x or y is ever compared.
        transform.position = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.8f, 0.1f, -1));
        yield return new WaitForSeconds(1);
        Vector3 centerPoint = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
        // The loop never exits by itself, so only StopTutorial or disabling the object ends it.
        while (true) {
            if(transform.position.x > centerPoint.x) {
                // Subtracting (1, -0.8, 0) divided by 2.5 moves the object 0.4 world units left
                // and 0.32 up per second; at 60 fps that is about 0.0067 left per frame until x
                // reaches the centre.
                transform.position -= new Vector3(1, -0.8f, 0)*Time.deltaTime/2.5f;
                yield return new WaitForEndOfFrame();
            }
            else {
                yield return new WaitForSeconds(1);
                transform.position = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.8f, 0.1f, -1));
            }
        }
    }

    /// <summary>
    /// Rises straight up at a third of a world unit per second from viewport (0.5, 0.3); only y is
    /// compared, so the target's x of 0.8 plays no part.
    /// </summary>
    IEnumerator PlayPoopTutorial() {
        
        transform.position = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.3f, -1));
        yield return new WaitForSeconds(1);
        
        Vector3 targetPoint = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.8f, 0.5f, 0));
        while (true) {
            if(transform.position.y < targetPoint.y) {
                transform.position += new Vector3(0, 1, 0)*Time.deltaTime/3f;
                yield return new WaitForEndOfFrame();
            }
            else {
                yield return new WaitForSeconds(1);
                transform.position = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.3f, -1));
            }
        }
    }

    /// <summary>
    /// Sweeps right, left and right again between the x of viewport 0.3 and 0.7 at one world unit
    /// per second while sinking a quarter unit per second, then jumps back to the start with only a
    /// one-frame pause.
    /// </summary>
    IEnumerator PlayCleanTutorial() {
        transform.position = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.3f, 0.7f, -1));
        yield return new WaitForSeconds(1);
        
        Vector3 maxPoint = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.7f, 0.7f, 0));
        Vector3 minPoint = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.3f, 0.3f, 0));
        bool goingRight = true;
        while (true) {
            // Only x is tested against maxPoint and minPoint, so their y values do not bound the
            // downward drift.
            while (transform.position.x < maxPoint.x) {
                transform.position -= Vector3.up * Time.deltaTime /4f;
                transform.position += Vector3.right * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            while (transform.position.x > minPoint.x) {
                transform.position -= Vector3.up * Time.deltaTime /4f;
                transform.position -= Vector3.right * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            while (transform.position.x < maxPoint.x) {
                transform.position -= Vector3.up * Time.deltaTime /4f;
                transform.position += Vector3.right * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            Debug.Log("Restart clean tutorial");
            transform.position = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.3f, 0.7f, -1));
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Same rise as the poop path, but from viewport (0.5, 0.4) to the height of viewport y 0.7.
    /// </summary>
    IEnumerator PlayObstacleTutorial() {
        transform.position = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.4f, -1));
        yield return new WaitForSeconds(1);
        
        Vector3 targetPoint = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.7f, 0));
        while (true) {
            if(transform.position.y < targetPoint.y) {
                transform.position += new Vector3(0, 1, 0)*Time.deltaTime/3f;
                yield return new WaitForEndOfFrame();
            }
            else {
                yield return new WaitForSeconds(1);
                transform.position = uiCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.4f, -1));
            }
        }
    }
}
