// Stand-in for NGUI's widgets and simple controls (global namespace, as NGUI has them): they keep their values;
// UIButton.isEnabled switches its collider, UIKeyBinding turns its key into a press and click of its object.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;
	public Color color { get => mColor; set => mColor = value; }
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
	public Material material { get; set; }
}

public class UISprite : UIWidget { }

public class UILabel : UIWidget
{
	public string text { get; set; } = "";
}

public class UIButton : MonoBehaviour
{
	Color mDefaultColor = Color.white;

	// Disabling a button switches its collider off, so it no longer takes presses and clicks.
	public bool isEnabled
	{
		get { Collider col = GetComponent<Collider>(); return enabled && (col == null || col.enabled); }
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	// The colour the button shows when idle; the widget takes it at once.
	public Color defaultColor
	{
		get => mDefaultColor;
		set
		{
			mDefaultColor = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}
}

public class UIToggle : MonoBehaviour
{
	bool mValue;
	public bool value { get => mValue; set => mValue = value; }
	public bool isChecked { get => value; set => this.value = value; }
}

public class UIScrollBar : MonoBehaviour
{
	float mValue;
	public float value { get => mValue; set => mValue = Mathf.Clamp01(value); }
}

// Dragging on this object scrolls the view; here it only needs to be switched on and off.
public class UIDragScrollView : MonoBehaviour { }

public class UIKeyBinding : MonoBehaviour
{
	public KeyCode keyCode = KeyCode.None;

	// Pressing the key presses this object; releasing it releases and clicks it.
	void Update()
	{
		if (keyCode == KeyCode.None) return;
		if (Input.GetKeyDown(keyCode)) gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		if (Input.GetKeyUp(keyCode))
		{
			gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
