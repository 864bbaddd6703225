/*
 * On enable, shows this button's texture and collider once the stored PaintingsCount exceeds five,
 * for example six.
 */
using UnityEngine;

public class ShowReplaysButton : MonoBehaviour {

    void OnEnable ()
    {
        if (PlayerPrefs.GetInt("PaintingsCount", 0) > 5)
        {
            GetComponent<UITexture>().enabled = true;
            GetComponent<Collider>().enabled = true;
        }
    }

    void OnClick()
    {
    }
}
