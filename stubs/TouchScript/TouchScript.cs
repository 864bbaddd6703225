// Stand-in for TouchScript: src only imports its two namespaces, so each holds one plain type.
namespace TouchScript.Layers
{
	public class TouchLayer : UnityEngine.MonoBehaviour { }
}

namespace TouchScript.Behaviors
{
	public class Transformer : UnityEngine.MonoBehaviour { }
}
