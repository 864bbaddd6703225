// Stand-in for Unity UI (UnityEngine.UI): the widgets keep their values; Slider and Scrollbar keep theirs in 0..1.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable { }

	public class Image : UIBehaviour
	{
		public Sprite sprite { get; set; }
	}

	public class Text : UIBehaviour
	{
		public string text { get; set; } = "";
	}

	public class Slider : Selectable
	{
		float m_Value;
		public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
	}

	public class Scrollbar : Selectable
	{
		float m_Value;
		public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
	}
}
