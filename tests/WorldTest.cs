using System;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its world in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: each starts from a clean world (no objects, time at zero, no input,
/// its own empty persistentDataPath and PlayerPrefs).</summary>
public abstract class WorldTest : IDisposable
{
	protected WorldTest() { EngineHost.Reset(); }

	public void Dispose() { EngineHost.Reset(); }

	protected static GameObject Make(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}
}
