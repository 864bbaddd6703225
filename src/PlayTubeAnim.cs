/*
 * Button bound to one tube. A click asks the assigned LabControl to play that tube's animation,
 * and each frame the button is disabled while LabControl reports that tube flow is active.
 */
using UnityEngine;

public class PlayTubeAnim : MonoBehaviour
{
    private LabControl _labControl;
    public LabControl labControl
    {
        get
        {
            return _labControl;
        }
        set
        {
            _labControl = value;
        }
    }
    public int tubeIndex;
    private UIButton button;

    void OnClick()
    {
        Debug.Log("click");
        _labControl.PlayTubeAnim(tubeIndex);
    }

    void Start()
    {
        button = GetComponent<UIButton>();
    }

    void Update()
    {
        button.isEnabled = !_labControl.tubeFlowActive;
    }
}
