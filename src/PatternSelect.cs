/*
 * Cycles through the pattern list on each click. The current texture is shown on this UITexture
 * and written, with its tiling, into the brush material's _PatternTex.
 */
using UnityEngine;

public class PatternSelect : MonoBehaviour {

	public PatternInfo[] patterns;
	
	/// <summary>
	/// Starts at 0, so patterns must have at least one entry before Start.
	/// </summary>
	int currentPattern = 0;
	// Use this for initialization
	void Start () {
	
		UpdatePattern ();
	}

	void OnClick(){
		currentPattern += 1;
		// Wraps after the last pattern. With 3 patterns the clicks go 0, 1, 2, 0.
		if (currentPattern >= patterns.Length)
						currentPattern = 0;
		UpdatePattern();
	}

	void UpdatePattern(){
		Texture lastTex = GetComponent<UITexture> ().mainTexture;
		Texture tex = patterns[currentPattern].texture;
		GetComponent<UITexture> ().mainTexture = tex;
		TypedSingleton<FingerPainting>.Instance.regularBrushMaterial.SetTexture("_PatternTex",tex);

		int texTiling = patterns[currentPattern].tiling;
		// One tiling value is used for both axes, so a tiling of 4 repeats the pattern 4 by 4.
		TypedSingleton<FingerPainting>.Instance.regularBrushMaterial.SetTextureScale("_PatternTex", new Vector2(texTiling, texTiling));
	}

	public Texture GetCurrentNormalMap()
	{
		// Returns the normal map that belongs to the pattern currently selected.
		return patterns [currentPattern].normalMap;
	}

	[System.Serializable]
	public class PatternInfo{
		public Texture texture;
		public Texture normalMap;
		public int tiling;

	}
}
