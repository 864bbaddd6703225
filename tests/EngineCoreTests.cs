/*
 * Exercises the engine host's core behaviour: each fact builds objects with WorldTest's Make,
 * advances simulated time with EngineHost.Frame, Frames or RunSeconds, then asserts. LifeRecorder
 * appends every lifecycle message to one static log shared by all its instances, so the tests
 * compare the log with an exact expected sequence. KeyProbe records key edges per frame in the
 * same way. The facts cover lifecycle order, coroutines, Instantiate, transform math, lookups,
 * input edges, PlayerPrefs persistence and async level loading.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>A script that writes down the lifecycle messages it gets, private ones included.</summary>
public class LifeRecorder : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance and every test; the test class constructor clears it, because xunit
	/// builds a new test class instance for each fact.
	/// </summary>
	public static List<string> log = new List<string>();
	/// <summary>
	/// sibling, marks and counts let the Instantiate test see which references point into the
	/// copied hierarchy and which collections are duplicated.
	/// </summary>
	public GameObject sibling;
	public List<Transform> marks = new List<Transform>();
	public int[] counts = { 1, 2 };
	/// <summary>
	/// A private field without SerializeField is not serialized, so the Instantiate test expects a
	/// clone to hold 5 even after Touch set 9 on the source.
	/// </summary>
	int notSaved = 5;

	void Awake() { log.Add(name + ".Awake"); }
	void OnEnable() { log.Add(name + ".OnEnable"); }
	/// <summary>
	/// As a coroutine, Start logs "Start+1" only after yielding for one frame.
	/// </summary>
	IEnumerator Start() { log.Add(name + ".Start"); yield return null; log.Add(name + ".Start+1"); }
	void Update() { log.Add(name + ".Update"); }
	void OnDisable() { log.Add(name + ".OnDisable"); }
	void OnDestroy() { log.Add(name + ".OnDestroy"); }
	public void Touch() { notSaved = 9; }
	public int NotSaved { get { return notSaved; } }

	/// <summary>
	/// WaitForSeconds runs on scaled time, so with timeScale 0.5 a wait of 0.5 needs one real
	/// second.
	/// </summary>
	public IEnumerator Waits(float seconds)
	{
		log.Add("begin");
		yield return new WaitForSeconds(seconds);
		log.Add("seconds");
		yield return new WaitForEndOfFrame();
		log.Add("end of frame");
	}
}

public class EngineCoreTests : WorldTest
{
	/// <summary>
	/// Compares within 1e-3 so that float rounding in rotations and matrix inversions does not fail
	/// the test.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }

	public EngineCoreTests() { LifeRecorder.log.Clear(); }

	[Fact]
	public void LifecycleRunsInUnityOrderAndDestroyWaitsForFrameEnd()
	{
		GameObject go = Make("a");
		LifeRecorder r = go.AddComponent<LifeRecorder>();
		// AddComponent on an active object sends Awake and OnEnable at once; Start waits for the
		// next frame.
		Assert.Equal(new[] { "a.Awake", "a.OnEnable" }, LifeRecorder.log);
		EngineHost.Frames(2);
		// Frame 1 runs Start and then Update; frame 2 runs Update and then resumes the yielded
		// Start, which gives this order.
		Assert.Equal(new[] { "a.Awake", "a.OnEnable", "a.Start", "a.Update", "a.Update", "a.Start+1" }, LifeRecorder.log);

		LifeRecorder.log.Clear();
		GameObject hidden = Make("b");
		hidden.SetActive(false);
		hidden.AddComponent<LifeRecorder>();
		// A component added to an inactive object gets no Awake yet.
		Assert.Empty(LifeRecorder.log);
		go.SetActive(false);
		hidden.transform.SetParent(go.transform, false);
		hidden.SetActive(true);
		Assert.Equal(new[] { "a.OnDisable" }, LifeRecorder.log);
		go.SetActive(true);
		// Activating b under an inactive parent logs nothing; b wakes only when the parent becomes
		// active, after a's OnEnable.
		Assert.Equal(new[] { "a.OnDisable", "a.OnEnable", "b.Awake", "b.OnEnable" }, LifeRecorder.log);

		LifeRecorder.log.Clear();
		GameObject later = Make("later");
		Object.Destroy(later, 0.5f);
		Object.Destroy(go);
		// Destroy is deferred, so the object still compares non-null until the frame ends.
		Assert.True(go != null);
		EngineHost.Frame();
		Assert.True(go == null && r == null && !r);
		// At the end of the frame the parent and its child b are disabled and then destroyed,
		// parent first in each pass.
		Assert.Equal(new[] { "b.Start", "a.Update", "b.Update", "a.OnDisable", "b.OnDisable", "a.OnDestroy", "b.OnDestroy" }, LifeRecorder.log);
		Assert.Null(GameObject.Find("a"));
		// The delayed destroy fires at 0.5 s: still alive after 0.45 s, gone after another 0.05 s.
		EngineHost.RunSeconds(0.45f);
		Assert.True(later != null);
		EngineHost.RunSeconds(0.05f);
		Assert.True(later == null);
	}

	[Fact]
	public void CoroutinesResumeOnScaledTimeAndStopWithTheirObject()
	{
		LifeRecorder r = Make("c").AddComponent<LifeRecorder>();
		Time.timeScale = 0.5f;
		r.StartCoroutine("Waits", 0.5f);
		Assert.Equal(new[] { "c.Awake", "c.OnEnable", "begin" }, LifeRecorder.log);
		// With timeScale 0.5, 0.9 real seconds give only 0.45 scaled seconds, short of the 0.5
		// wait; the next 0.1 s finishes it.
		EngineHost.RunSeconds(0.9f);
		Assert.DoesNotContain("seconds", LifeRecorder.log);
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(new[] { "seconds", "end of frame" }, LifeRecorder.log.GetRange(LifeRecorder.log.Count - 2, 2));

		LifeRecorder.log.Clear();
		r.StartCoroutine(r.Waits(0f));
		// Deactivating the object stops the coroutine started from the enumerator, and
		// StopCoroutine("Waits") stops the one started by name, so none reaches "seconds".
		r.gameObject.SetActive(false);
		r.gameObject.SetActive(true);
		r.StartCoroutine("Waits", 0f);
		r.StopCoroutine("Waits");
		EngineHost.Frames(3);
		Assert.DoesNotContain("seconds", LifeRecorder.log);
		// Starting a coroutine by a method name that does not exist returns null.
		Assert.Null(r.StartCoroutine("NoSuchRoutine"));
	}

	[Fact]
	public void InstantiateCopiesSerializedStateAndRemapsInnerReferences()
	{
		GameObject prefab = Make("prefab");
		GameObject child = Make("child", prefab.transform);
		GameObject outside = Make("outside");
		LifeRecorder r = prefab.AddComponent<LifeRecorder>();
		r.sibling = child;
		r.marks.Add(child.transform);
		r.marks.Add(outside.transform);
		r.Touch();
		child.SetActive(false);

		// Instantiating a component clones its whole game object and returns the matching
		// component on the clone.
		LifeRecorder copy = Object.Instantiate(r, new Vector3(1, 2, 3), Quaternion.identity);
		Assert.Equal("prefab(Clone)", copy.name);
		Near(new Vector3(1, 2, 3), copy.transform.position);
		Transform copiedChild = copy.transform.Find("child");
		Assert.NotSame(child, copiedChild.gameObject);
		// References that point inside the copied hierarchy are remapped to the copies; the
		// reference to an object outside it is kept as is.
		Assert.Same(copiedChild.gameObject, copy.sibling);
		Assert.Same(copiedChild, copy.marks[0]);
		Assert.Same(outside.transform, copy.marks[1]);
		Assert.NotSame(r.marks, copy.marks);
		Assert.NotSame(r.counts, copy.counts);
		// The clone keeps the child's inactive state.
		Assert.False(copiedChild.gameObject.activeSelf);
		Assert.Equal(5, copy.NotSaved);
		Assert.Contains("prefab(Clone).Awake", LifeRecorder.log);
	}

	[Fact]
	public void TransformHierarchyKeepsWorldOrLocalPose()
	{
		Transform parent = Make("p").transform;
		parent.position = new Vector3(10, 0, 0);
		parent.rotation = Quaternion.Euler(0, 90, 0);
		parent.localScale = new Vector3(2, 2, 2);
		Transform kept = Make("kept").transform;
		kept.position = new Vector3(10, 0, 4);
		kept.SetParent(parent, true);
		// The parent is rotated 90 degrees about y and scaled 2; the world offset (0,0,4) rotated
		// back by -90 gives (-4,0,0), and halving gives (-2,0,0), while the local scale becomes
		// 1/2.
		Near(new Vector3(-2, 0, 0), kept.localPosition);
		Near(new Vector3(10, 0, 4), kept.position);
		Near(new Vector3(0.5f, 0.5f, 0.5f), kept.localScale);

		Transform local = Make("local").transform;
		local.localPosition = new Vector3(0, 0, 1);
		local.SetParent(kept, false);
		// kept ends with identity world rotation and world scale 1, so local (0,0,1) lands at
		// (10,0,4)+(0,0,1).
		Near(new Vector3(10, 0, 5), local.position);
		Assert.Same(local, parent.Find("kept/local"));
		// A leading slash makes Find search from the scene root rather than from kept.
		Assert.Same(local, kept.Find("/p/kept/local"));
		// kept's local rotation undoes the parent's 90 degrees; -90 is reported as 270.
		Assert.Equal(270f, kept.localEulerAngles.y, 3);

		local.LookAt(Vector3.zero);
		Near(Vector3.zero, local.position + local.forward * local.position.magnitude);
		Transform orbit = Make("orbit").transform;
		orbit.position = new Vector3(1, 0, 0);
		orbit.RotateAround(Vector3.zero, Vector3.up, 90f);
		// Rotating (1,0,0) by 90 degrees about up gives (0,0,-1) and a yaw of 90.
		Near(new Vector3(0, 0, -1), orbit.position);
		Assert.Equal(90f, orbit.eulerAngles.y, 3);
		Near(new Vector3(30, 40, 50), Quaternion.Euler(30, 40, 50).eulerAngles);
	}

	[Fact]
	public void LookupsSeeActiveObjectsUnlessAskedOtherwise()
	{
		GameObject root = Make("root");
		GameObject hidden = Make("hidden", root.transform);
		hidden.AddComponent<LifeRecorder>();
		hidden.SetActive(false);
		Assert.Same(root, GameObject.Find("root"));
		// GameObject.Find skips inactive objects, by name or by path; Transform.Find on the parent
		// still finds them.
		Assert.Null(GameObject.Find("hidden"));
		Assert.Null(GameObject.Find("/root/hidden"));
		Assert.Same(hidden.transform, root.transform.Find("hidden"));
		Assert.Empty(Object.FindObjectsOfType<LifeRecorder>());
		Assert.Empty(root.GetComponentsInChildren<LifeRecorder>());
		// Only the includeInactive overload counts the hidden child's component.
		Assert.Single(root.GetComponentsInChildren<LifeRecorder>(true));
		hidden.SetActive(true);
		Assert.Same(hidden, GameObject.Find("/root/hidden"));
		// A lookup by an interface type instead of a component class also succeeds.
		Assert.NotNull(root.GetComponentInChildren<System.Collections.IEnumerable>());
		KeyProbe probe = root.AddComponent<KeyProbe>();
		Assert.Same(probe, hidden.GetComponentInParent<KeyProbe>());
	}

	[Fact]
	public void InputEdgesHoldOnlyForTheNextFrame()
	{
		EngineHost.KeyDown(KeyCode.Space);
		// KeyDown holds the key at once, but the down edge is reported only during the next
		// frame's Update.
		Assert.True(Input.GetKey(KeyCode.Space));
		Assert.False(Input.GetKeyDown(KeyCode.Space));
		var seen = new List<bool>();
		Make("probe").AddComponent<KeyProbe>().seen = seen;
		EngineHost.Frames(2);
		// The edge is true in the first frame and false in the second, while the key stays held.
		Assert.Equal(new[] { true, false }, seen);
		Assert.True(Input.GetKey(KeyCode.Space));
		EngineHost.KeyUp(KeyCode.Space);
		Assert.False(Input.GetKey(KeyCode.Space));
	}

	[Fact]
	public void PlayerPrefsAreReadBackByALaterRun()
	{
		string path = Application.persistentDataPath;
		PlayerPrefs.SetInt("level", 3);
		PlayerPrefs.SetFloat("volume", 0.25f);
		// Reset clears PlayerPrefs in memory along with the data path; setting the same path again
		// loads the prefs saved there.
		EngineHost.Reset();
		Assert.False(PlayerPrefs.HasKey("level"));
		EngineHost.SetPersistentDataPath(path);
		Assert.Equal(3, PlayerPrefs.GetInt("level"));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("volume"));
		// A key stored as a float yields the given default when read as an int.
		Assert.Equal(7, PlayerPrefs.GetInt("volume", 7));
		Directory.Delete(path, true);
	}

	[Fact]
	public void LevelLoadsAsyncWaitForActivation()
	{
		EngineHost.SetBuildScenes("Container", "Painting");
		AsyncOperation op = Application.LoadLevelAsync("Painting");
		op.allowSceneActivation = false;
		EngineHost.Frames(3);
		// While activation is held back, progress stops at 0.9 and the load does not finish.
		Assert.Equal(0.9f, op.progress);
		Assert.False(op.isDone);
		op.allowSceneActivation = true;
		EngineHost.Frame();
		Assert.True(op.isDone);
		Assert.Equal("Painting", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// Painting is second in the build list, so its index is 1.
		Assert.Equal(1, Application.loadedLevel);
	}
}

public class KeyProbe : MonoBehaviour
{
	public List<bool> seen;
	void Update() { seen.Add(Input.GetKeyDown(KeyCode.Space)); }
}
