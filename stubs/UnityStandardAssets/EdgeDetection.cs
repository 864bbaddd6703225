// Stand-in for the Unity Standard Assets image effect EdgeDetection (UnityStandardAssets.ImageEffects). Plain: it keeps its settings.
namespace UnityStandardAssets.ImageEffects
{
	public class EdgeDetection : UnityEngine.MonoBehaviour
	{
		public enum EdgeDetectMode { RobertsCrossDepthNormals }

		public EdgeDetectMode mode = EdgeDetectMode.RobertsCrossDepthNormals;
		public UnityEngine.Shader edgeDetectShader;
		public float edgesOnly = 0f;
	}
}
