// Stand-in for UnityEngine's Animator, AnimatorStateInfo and legacy Animation. There are no
// controllers or clips: the animator keeps the state played, its time, the parameters and speed; a
// host may give a state its length and the state it returns to when it ends.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int hash;
		public float length { get; internal set; }
		public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
	}

	public class Animator : Behaviour
	{
		struct StateEnd { public float length; public string next; }

		readonly Dictionary<int, StateEnd> ends = new Dictionary<int, StateEnd>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly HashSet<string> triggers = new HashSet<string>();
		int state;
		float stateTime;

		public float speed = 1f;

		internal static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name ?? "")
					h = (h ^ c) * 16777619;
				return h == 0 ? 1 : h;
			}
		}

		float Length(int hash) { StateEnd e; return ends.TryGetValue(hash, out e) ? e.length : 1f; }

		public void Play(string stateName) { Play(StringToHash(stateName), 0, 0f); }

		// Hash 0 keeps the current state and only moves its time, as in Unity.
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			if (stateNameHash != 0)
				state = stateNameHash;
			stateTime = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime * Length(state);
		}

		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool b; bools.TryGetValue(name, out b); return b; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float f; floats.TryGetValue(name, out f); return f; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { hash = state, length = Length(state) };
		}

		// Host-side: a trigger that was set (the stand-in has no transitions to consume it).
		public bool IsTriggerSet(string name) { return triggers.Contains(name); }

		// Host-side: the state ends after length seconds (scaled by speed) and the animator goes on to next.
		public void SetStateLength(string state, float length, string next)
		{
			ends[StringToHash(state)] = new StateEnd { length = length, next = next };
		}

		void Update()
		{
			stateTime += Time.deltaTime * speed;
			StateEnd e;
			if (ends.TryGetValue(state, out e) && e.next != null && stateTime >= e.length)
			{
				state = StringToHash(e.next);
				stateTime = 0f;
			}
		}
	}

	public sealed class Animation : Behaviour
	{
		string current;

		public void CrossFade(string animation, float fadeLength) { current = animation; }
		public bool IsPlaying(string name) { return current == name; }
	}
}
