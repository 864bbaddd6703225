// Stand-in for Unity's UnityEngine.SceneManagement.Scene and SceneManager (Unity engine scenes): the active scene is the
// level last loaded through Application.LoadLevel / LoadLevelAsync.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Application.loadedLevelName, buildIndex = Application.loadedLevel }; }
	}
}
