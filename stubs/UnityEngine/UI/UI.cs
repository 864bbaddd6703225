// Stand-in for Unity UI (UnityEngine.UI): the widgets keep their values; Slider and Scrollbar keep theirs in range.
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
		public float minValue = 0f;
		public float maxValue = 1f;
		float m_Value;
		public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, minValue, maxValue); }
	}

	public class Scrollbar : Selectable
	{
		float m_Value;
		public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
	}
}
