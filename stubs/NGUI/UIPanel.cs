// Stand-in for NGUI's UIPanel and UIGrid (global namespace). Nothing is drawn here, so a panel's Refresh has nothing
// to rebuild; UIGrid lays its children out for real.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// The panel on this transform or the nearest of its parents, or null.
	public static UIPanel Find(Transform trans)
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
		}
		return null;
	}

	// Rebuilds the panel's draw calls in NGUI; there are none to rebuild here.
	public void Refresh() { }
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Cells per row; 0 puts every child in one row.
	public int maxPerLine = 0;

	// Lays the children out in name order, left to right in rows of maxPerLine, rows going down.
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) children.Add(transform.GetChild(i));
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < children.Count; i++)
		{
			int col = maxPerLine > 0 ? i % maxPerLine : i;
			int row = maxPerLine > 0 ? i / maxPerLine : 0;
			Transform t = children[i];
			t.localPosition = new Vector3(col * cellWidth, -row * cellHeight, t.localPosition.z);
		}
	}
}
