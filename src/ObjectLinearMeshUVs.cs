using UnityEngine;

public class ObjectLinearMeshUVs : MonoBehaviour {

	// Use this for initialization
	void Start () {
        MeshFilter mf = GetComponent<MeshFilter>();
        // Reading mf.mesh gives this renderer its own mesh instance, so changing its UVs leaves
        // the shared asset untouched.
        Mesh mesh = mf.mesh;
        Vector3[] linearVertices = mesh.vertices;
        Vector2[] linearUVs = new Vector2[linearVertices.Length];
        Bounds bounds = mesh.bounds;

        for (int i = 0; i < linearVertices.Length; i++)
        {
            float topOffset = 0.03f; //mesh is missing ~3center rows of verts from the top 
            // U falls from 1 at the lowest y to 0 at the highest. V falls from 1.03 at the lowest
            // z to 0.03 at the highest, so mid z gives 0.53.
            linearUVs[i] = new Vector2((1.0f - (linearVertices[i].y - bounds.min.y) / bounds.size.y), 1 + topOffset - (linearVertices[i].z - bounds.min.z) / bounds.size.z);
        }

        mesh.uv = linearUVs;
        mf.mesh = mesh;
        SkinnedMeshRenderer sms = GetComponent<SkinnedMeshRenderer>();
        sms.sharedMesh = mesh;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
