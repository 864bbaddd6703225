// Stand-in support: clears the static state of the physics, texture, shader and GUI stand-ins when
// the host resets the world (EngineHost.Reset raises Resetting).
namespace UnityEngine
{
	static class EngineStateReset
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register()
		{
			EngineHost.Resetting += () =>
			{
				Physics.Reset();
				RenderTexture.Reset();
				Shader.Reset();
				GUILayout.Reset();
			};
		}
	}
}
