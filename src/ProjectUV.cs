using UnityEngine;

/// <summary>
/// Projects the mesh through a camera: each vertex's viewport position is written into a UV channel,
/// which bakes the painting plane's view onto the model. Without a camera it does nothing.
/// </summary>
public class ProjectUV : MonoBehaviour {

	public enum uv_channels { UV, UV2 }

	public Camera camera_projection;
	public uv_channels uv_channel = uv_channels.UV;

	public void Project ()
	{
		if (camera_projection == null)
			return;
		Mesh mesh = null;
		MeshFilter meshFilter = GetComponent<MeshFilter> ();
		if (meshFilter != null) {
			mesh = meshFilter.mesh;
		} else {
			SkinnedMeshRenderer skinned = GetComponent<SkinnedMeshRenderer> ();
			if (skinned != null)
				mesh = skinned.sharedMesh;
		}
		if (mesh == null)
			return;

		Vector3[] vertices = mesh.vertices;
		Vector2[] uvs = new Vector2[vertices.Length];
		for (int i = 0; i < vertices.Length; i++) {
			Vector3 viewport = camera_projection.WorldToViewportPoint (transform.TransformPoint (vertices [i]));
			uvs [i] = new Vector2 (viewport.x, viewport.y);
		}

		if (uv_channel == uv_channels.UV2)
			mesh.uv2 = uvs;
		else
			mesh.uv = uvs;
	}
}
