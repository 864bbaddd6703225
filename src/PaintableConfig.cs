using UnityEngine;
using System.IO;

/// <summary>
/// Keeps the town's finished paintings, one PNG per paint index under persistentDataPath.
/// </summary>
public static class PaintableConfig {

	static string GetPaintPath (int paintIndex) {
		return Path.Combine(Path.Combine(Application.persistentDataPath, "TownPaintings"), paintIndex + ".png");
	}

	public static void SavePaintTexture (int paintIndex, Texture2D texture) {
		string path = GetPaintPath(paintIndex);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, texture.EncodeToPNG());
	}

	/// <summary>
	/// The saved painting for the index, or null when there is none.
	/// </summary>
	public static Texture2D FindPaintTexture (int paintIndex) {
		string path = GetPaintPath(paintIndex);
		if (!File.Exists(path)) {
			return null;
		}
		using (WWW www = new WWW("file://" + path)) {
			return www.texture;
		}
	}
}
