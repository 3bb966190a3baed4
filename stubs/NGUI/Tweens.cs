// Replaces NGUI: EventDelegate, the tweeners (UITweener, TweenAlpha, TweenColor, TweenTransform)
// and UIPlayTween, written from how the game's scripts use them.
using UnityEngine;
using System.Collections.Generic;
using AnimationOrTween;

/// <summary>
/// A callback kept in a list such as UITweener.onFinished, UIButton.onClick or UIProgressBar.onChange.
/// Two delegates are the same only if they are the same object, so List.Remove needs the instance
/// that was added. A callback that is a method of a MonoBehaviour (a named method, or a lambda that
/// uses nothing but `this`) is also kept as target + method name, so Instantiate's copy of a list
/// calls the copied object, as NGUI's serialized delegates do; other lambdas do nothing in a copy.
/// </summary>
[System.Serializable]
public class EventDelegate {

	public delegate void Callback ();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	[System.NonSerialized] Callback mCallback;

	public EventDelegate (Callback call) {
		mCallback = call;
		if(call != null && call.Target is MonoBehaviour && !call.Method.IsStatic) {
			mTarget = (MonoBehaviour)call.Target;
			mMethodName = call.Method.Name;
		}
	}

	/// <summary>Calls the method of that name (no parameters, any access) on the target.</summary>
	public EventDelegate (MonoBehaviour target, string methodName) {
		mTarget = target;
		mMethodName = methodName;
	}

	public void Execute () {
		if(mCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName)) {
			mCallback = Bind(mTarget, mMethodName);
		}
		if(mCallback != null) {
			mCallback();
		}
	}

	static Callback Bind (MonoBehaviour target, string methodName) {
		const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance |
			System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic |
			System.Reflection.BindingFlags.DeclaredOnly;
		for(System.Type t = target.GetType(); t != null; t = t.BaseType) {
			foreach(System.Reflection.MethodInfo m in t.GetMethods(flags)) {
				if(m.Name == methodName && m.ReturnType == typeof(void) && m.GetParameters().Length == 0) {
					return (Callback)System.Delegate.CreateDelegate(typeof(Callback), target, m);
				}
			}
		}
		Debug.LogWarning("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
		return null;
	}

	/// <summary>
	/// Runs every delegate of the list once, in order. A delegate removed by an earlier one during
	/// the same run is skipped; one added during the run first runs next time.
	/// </summary>
	public static void Execute (List<EventDelegate> list) {
		if(list == null || list.Count == 0) {
			return;
		}
		EventDelegate[] snapshot = list.ToArray();
		for(int i = 0; i < snapshot.Length; i++) {
			if(snapshot[i] != null && list.Contains(snapshot[i])) {
				snapshot[i].Execute();
			}
		}
	}
}

/// <summary>
/// Base of the tweens. While the component is enabled (and its object active) each Update moves
/// tweenFactor by Time.deltaTime / duration towards the end of the current direction, after
/// waiting `delay` seconds from the (re)start. At the end it samples the end value, disables itself
/// and runs onFinished once. A tween left enabled in a scene plays forward by itself, as in NGUI.
/// </summary>
public abstract class UITweener : MonoBehaviour {

	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>Raised after onFinished; UIPlayTween listens here.</summary>
	internal System.Action<UITweener> ended;

	float mFactor = 0f;
	float mDirection = 1f;
	bool mStarted = false;
	float mDelayLeft = 0f;

	public Direction direction {
		get { return mDirection < 0f ? Direction.Reverse : Direction.Forward; }
	}

	protected void Update () {
		float dt = Time.deltaTime;
		if(!mStarted) {
			mStarted = true;
			mDelayLeft = delay;
		}
		if(mDelayLeft > 0f) {
			mDelayLeft -= dt;
			if(mDelayLeft > 0f) {
				return;
			}
			// What is left of this frame after the delay ran out.
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += (duration > 0f) ? mDirection * dt / duration : mDirection;
		bool atEnd = (mDirection > 0f) ? mFactor >= 1f : mFactor <= 0f;
		if(!atEnd) {
			Sample(mFactor, false);
			return;
		}

		mFactor = Mathf.Clamp01(mFactor);
		Sample(mFactor, true);
		enabled = false;
		try {
			EventDelegate.Execute(onFinished);
		}
		finally {
			if(ended != null) {
				ended(this);
			}
		}
	}

	/// <summary>Applies the value at that factor (0 = from, 1 = to).</summary>
	public void Sample (float factor, bool isFinished) {
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	protected abstract void OnUpdate (float factor, bool isFinished);

	public void Play () {
		Play(true);
	}

	/// <summary>Enables the tween and plays it in that direction from where it is now.</summary>
	public void Play (bool forward) {
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward () {
		Play(true);
	}

	/// <summary>
	/// Back to the start of the current direction (factor 0 forward, 1 reverse), sampled at once;
	/// the delay will count again. Does not enable or disable the tween.
	/// </summary>
	public void ResetToBeginning () {
		mStarted = false;
		mFactor = (mDirection < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>Plays back towards where it came from (UIPlayTween with Direction.Toggle).</summary>
	internal void Toggle () {
		mDirection = (mFactor > 0f) ? -mDirection : 1f;
		enabled = true;
	}
}

/// <summary>Tweens the alpha of the UIWidget on the same object (or only its own value if none).</summary>
public class TweenAlpha : UITweener {

	public float from = 1f;
	public float to = 1f;

	float mValue = 1f;

	public float value {
		get {
			UIWidget w = GetComponent<UIWidget>();
			return (w != null) ? w.alpha : mValue;
		}
		set {
			mValue = value;
			UIWidget w = GetComponent<UIWidget>();
			if(w != null) {
				w.alpha = value;
			}
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) {
		value = Mathf.Lerp(from, to, factor);
	}
}

/// <summary>Tweens the colour of the UIWidget on the same object (or only its own value if none).</summary>
public class TweenColor : UITweener {

	public Color from = Color.white;
	public Color to = Color.white;

	Color mValue = Color.white;

	public Color value {
		get {
			UIWidget w = GetComponent<UIWidget>();
			return (w != null) ? w.color : mValue;
		}
		set {
			mValue = value;
			UIWidget w = GetComponent<UIWidget>();
			if(w != null) {
				w.color = value;
			}
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) {
		Color c = from;
		c.r = Mathf.Lerp(from.r, to.r, factor);
		c.g = Mathf.Lerp(from.g, to.g, factor);
		c.b = Mathf.Lerp(from.b, to.b, factor);
		c.a = Mathf.Lerp(from.a, to.a, factor);
		value = c;
	}
}

/// <summary>
/// Moves its own transform from one transform's position, rotation and scale to another's. With
/// no `from`, it starts from where its transform was when it first sampled. Nothing moves while
/// `to` is null.
/// </summary>
public class TweenTransform : UITweener {

	public Transform from;
	public Transform to;

	bool mHaveStart;
	Vector3 mStartPos;
	Quaternion mStartRot;
	Vector3 mStartScale;

	protected override void OnUpdate (float factor, bool isFinished) {
		if(to == null) {
			return;
		}
		Transform t = transform;
		if(from == null && !mHaveStart) {
			mHaveStart = true;
			mStartPos = t.position;
			mStartRot = t.rotation;
			mStartScale = t.localScale;
		}
		t.position = Vector3.Lerp((from != null) ? from.position : mStartPos, to.position, factor);
		t.rotation = Quaternion.Slerp((from != null) ? from.rotation : mStartRot, to.rotation, factor);
		t.localScale = Vector3.Lerp((from != null) ? from.localScale : mStartScale, to.localScale, factor);
	}
}

/// <summary>
/// Plays every UITweener of tweenGroup on tweenTarget (default: its own object) and, with
/// includeChildren (on by default here), on the target's children whose objects are active below
/// the target. Play(forward) plays them in playDirection (reversed when forward is false; Toggle
/// turns each one back). onFinished runs once, when all of them have ended; with no matching tween
/// it runs at once. An inactive target is activated first (ifDisabledOnPlay EnableThenPlay is the
/// default here) and, with disableWhenFinished, deactivated after a play in that direction.
/// A click on its object plays it when trigger is OnClick, as in NGUI.
/// </summary>
public class UIPlayTween : MonoBehaviour {

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool includeChildren = true;
	public EnableCondition ifDisabledOnPlay = EnableCondition.EnableThenPlay;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	List<UITweener> mPlaying = new List<UITweener>();
	int mLastDirection;

	void Awake () {
		if(tweenTarget == null) {
			tweenTarget = gameObject;
		}
	}

	void OnClick () {
		if(enabled && trigger == Trigger.OnClick) {
			Play(true);
		}
	}

	public void Play (bool forward) {
		GameObject go = (tweenTarget != null) ? tweenTarget : gameObject;
		if(!go.activeSelf) {
			if(ifDisabledOnPlay != EnableCondition.EnableThenPlay) {
				return;
			}
			go.SetActive(true);
		}

		int dir = forward ? (int)playDirection : -(int)playDirection;
		mLastDirection = dir;

		foreach(UITweener old in mPlaying) {
			if(old != null) {
				old.ended -= OnTweenEnded;
			}
		}
		mPlaying.Clear();

		Transform root = go.transform;
		foreach(UITweener tw in go.GetComponentsInChildren<UITweener>(true)) {
			if(tw.tweenGroup != tweenGroup) {
				continue;
			}
			if(tw.gameObject != go && (!includeChildren || !ActiveBelow(tw.transform, root))) {
				continue;
			}
			mPlaying.Add(tw);
		}

		if(mPlaying.Count == 0) {
			Finish();
			return;
		}

		foreach(UITweener tw in mPlaying.ToArray()) {
			tw.ended -= OnTweenEnded;
			tw.ended += OnTweenEnded;
			if(dir == 0) {
				tw.Toggle();
			}
			else {
				tw.Play(dir > 0);
			}
		}
	}

	/// <summary>True when t and every parent up to root (not included) are active themselves.</summary>
	static bool ActiveBelow (Transform t, Transform root) {
		for(; t != null && t != root; t = t.parent) {
			if(!t.gameObject.activeSelf) {
				return false;
			}
		}
		return true;
	}

	void OnTweenEnded (UITweener tw) {
		tw.ended -= OnTweenEnded;
		if(this == null || !mPlaying.Remove(tw)) {
			return;
		}
		mLastDirection = (int)tw.direction;
		if(mPlaying.Count == 0) {
			Finish();
		}
	}

	void Finish () {
		if(disableWhenFinished != DisableCondition.DoNotDisable && (int)disableWhenFinished == mLastDirection) {
			GameObject go = (tweenTarget != null) ? tweenTarget : gameObject;
			go.SetActive(false);
		}
		EventDelegate.Execute(onFinished);
	}
}
