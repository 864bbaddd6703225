// Stand-in for GoKit (global namespace): tweens of a Transform's position, local position, local rotation and
// scale, and chains of tweens and delays. A hidden manager object, made on first use, advances them every frame
// by Time.deltaTime; they ease linearly, loop or ping-pong, and call their complete handlers once at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoLoopType { RestartFromBeginning, PingPong }

public static class Go
{
	internal static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	static GoManager mManager;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		tween.play();
		return tween;
	}

	// Stops every tween of the target, also those inside chains; they are not completed.
	public static void killAllTweensWithTarget(object target)
	{
		foreach (AbstractGoTween t in tweens.ToArray())
		{
			t.KillTarget(target);
			if (t.killed) tweens.Remove(t);
		}
	}

	public static void KillAllTweens()
	{
		foreach (AbstractGoTween t in tweens) t.killed = true;
		tweens.Clear();
	}

	internal static void Add(AbstractGoTween tween)
	{
		if (!tweens.Contains(tween)) tweens.Add(tween);
		if (mManager == null) mManager = new GameObject("GoKit").AddComponent<GoManager>();
	}

	internal static void Tick(float dt)
	{
		foreach (AbstractGoTween t in tweens.ToArray())
		{
			if (t.killed) { tweens.Remove(t); continue; }
			if (t.complete) continue;
			if (t.Step(dt) >= 0f && t.autoRemoveOnComplete) tweens.Remove(t);
		}
	}

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Register() => EngineHost.Resetting += () => { tweens.Clear(); mManager = null; };
}

// The hidden object that runs the tweens.
sealed class GoManager : MonoBehaviour
{
	void Update() { Go.Tick(Time.deltaTime); }
}

public abstract class AbstractGoTween
{
	internal bool killed, complete;
	Action<AbstractGoTween> mOnComplete;

	// A completed tween leaves the manager unless this is false.
	public bool autoRemoveOnComplete { get; set; } = true;

	public void play() { killed = false; Go.Add(this); }

	public AbstractGoTween setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		mOnComplete = onComplete;
		return this;
	}

	// Advances by dt; returns the part of dt left over once the tween completes, or -1 while it still runs.
	internal abstract float Step(float dt);

	internal virtual void KillTarget(object target) { }

	protected void Complete()
	{
		complete = true;
		mOnComplete?.Invoke(this);
	}
}

public class GoTween : AbstractGoTween
{
	readonly object mTarget;
	readonly float mDuration;
	readonly int mIterations;
	readonly GoLoopType mLoopType;
	readonly List<AbstractTweenProperty> mProperties = new List<AbstractTweenProperty>();
	float mElapsed;
	bool mStarted;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		mTarget = target;
		mDuration = duration;
		mIterations = Math.Max(1, config.iterations);
		mLoopType = config.loopType;
		foreach (AbstractTweenProperty p in config.properties) mProperties.Add(p.Copy());
		setOnCompleteHandler(config.onCompleteHandler);
	}

	internal override void KillTarget(object target)
	{
		if (Equals(mTarget, target)) killed = true;
	}

	internal override float Step(float dt)
	{
		if (killed) return dt;
		if (mTarget is UnityEngine.Object o && o == null) { killed = true; return dt; }
		if (!mStarted)
		{
			// Start values are taken when the tween first runs, so relative ends add to where the target is then.
			mStarted = true;
			foreach (AbstractTweenProperty p in mProperties) p.Prepare(mTarget);
		}
		mElapsed += dt;
		float total = mDuration * mIterations;
		if (mElapsed < total)
		{
			int iteration = (int)(mElapsed / mDuration);
			float f = (mElapsed - iteration * mDuration) / mDuration;
			Apply(mLoopType == GoLoopType.PingPong && iteration % 2 == 1 ? 1f - f : f);
			return -1f;
		}
		// A ping-pong of an even number of iterations ends where it started.
		Apply(mLoopType == GoLoopType.PingPong && mIterations % 2 == 0 ? 0f : 1f);
		Complete();
		return mElapsed - total;
	}

	void Apply(float f)
	{
		foreach (AbstractTweenProperty p in mProperties) p.Apply(f);
	}
}

public class GoTweenChain : AbstractGoTween
{
	readonly List<AbstractGoTween> mItems = new List<AbstractGoTween>();
	int mIndex;

	public GoTweenChain append(AbstractGoTween tween)
	{
		mItems.Add(tween);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		mItems.Add(new GoDelay(delay));
		return this;
	}

	internal override void KillTarget(object target)
	{
		foreach (AbstractGoTween t in mItems) t.KillTarget(target);
	}

	// The items run one after another; time left over by one goes on to the next.
	internal override float Step(float dt)
	{
		while (mIndex < mItems.Count)
		{
			float rest = mItems[mIndex].Step(dt);
			if (rest < 0f) return -1f;
			dt = rest;
			mIndex++;
		}
		Complete();
		return dt;
	}
}

sealed class GoDelay : AbstractGoTween
{
	readonly float mDelay;
	float mElapsed;

	internal GoDelay(float delay) { mDelay = delay; }

	internal override float Step(float dt)
	{
		mElapsed += dt;
		if (mElapsed < mDelay) return -1f;
		Complete();
		return mElapsed - mDelay;
	}
}

public class GoTweenConfig
{
	internal readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	internal int iterations = 1;
	internal GoLoopType loopType = GoLoopType.RestartFromBeginning;

	// Called once when a tween made from this config completes; taken when the tween is made.
	public Action<AbstractGoTween> onCompleteHandler;

	public GoTweenConfig position(Vector3 endValue) { return addTweenProperty(new PositionTweenProperty(endValue, false, false)); }
	public GoTweenConfig localPosition(Vector3 endValue, bool viaAddition = false) { return addTweenProperty(new PositionTweenProperty(endValue, viaAddition, true)); }
	public GoTweenConfig localRotation(Vector3 endValue, bool viaAddition = false) { return addTweenProperty(new LocalRotationTweenProperty(endValue, viaAddition)); }
	public GoTweenConfig scale(Vector3 endValue, bool viaAddition = false) { return addTweenProperty(new ScaleTweenProperty(endValue, viaAddition)); }

	public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp)
	{
		properties.Add(tweenProp);
		return this;
	}
}

// A Vector3 of a Transform, tweened from its value at the start to an end value (or to start + end when relative).
public abstract class AbstractTweenProperty
{
	readonly Vector3 mEnd;
	readonly bool mRelative;
	Transform mTransform;
	Vector3 mFrom, mTo;

	protected AbstractTweenProperty(Vector3 endValue, bool isRelative)
	{
		mEnd = endValue;
		mRelative = isRelative;
	}

	internal AbstractTweenProperty Copy() { return (AbstractTweenProperty)MemberwiseClone(); }

	internal void Prepare(object target)
	{
		mTransform = target as Transform;
		if (mTransform == null && target is Component c) mTransform = c.transform;
		if (mTransform == null && target is GameObject g) mTransform = g.transform;
		if (mTransform == null) return;
		mFrom = Get(mTransform);
		mTo = mRelative ? mFrom + mEnd : mEnd;
	}

	internal void Apply(float f)
	{
		if (mTransform != null) Set(mTransform, Vector3.Lerp(mFrom, mTo, f));
	}

	protected abstract Vector3 Get(Transform t);
	protected abstract void Set(Transform t, Vector3 v);
}

public class PositionTweenProperty : AbstractTweenProperty
{
	readonly bool mLocal;

	public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false) : base(endValue, isRelative)
	{
		mLocal = useLocalPosition;
	}

	protected override Vector3 Get(Transform t) { return mLocal ? t.localPosition : t.position; }

	protected override void Set(Transform t, Vector3 v)
	{
		if (mLocal) t.localPosition = v;
		else t.position = v;
	}
}

sealed class LocalRotationTweenProperty : AbstractTweenProperty
{
	internal LocalRotationTweenProperty(Vector3 endValue, bool isRelative) : base(endValue, isRelative) { }
	protected override Vector3 Get(Transform t) { return t.localEulerAngles; }
	protected override void Set(Transform t, Vector3 v) { t.localEulerAngles = v; }
}

sealed class ScaleTweenProperty : AbstractTweenProperty
{
	internal ScaleTweenProperty(Vector3 endValue, bool isRelative) : base(endValue, isRelative) { }
	protected override Vector3 Get(Transform t) { return t.localScale; }
	protected override void Set(Transform t, Vector3 v) { t.localScale = v; }
}
