// Replaces NGUI: the controls (UIButtonColor, UIButton, UIButtonScale, UIProgressBar, UISlider).
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Colours the widget on tweenTarget (default: its own object) with its default colour while the
/// button looks enabled and with disabledColor while it does not.
/// </summary>
public class UIButtonColor : UIWidgetContainer {

	public GameObject tweenTarget;
	public Color disabledColor = Color.gray;

	bool mInitDone;
	bool mLooksEnabled = true;
	Color mDefaultColor = Color.white;

	/// <summary>The widget's colour when the button is enabled (taken from the widget at first use).</summary>
	public Color defaultColor {
		get {
			Init();
			return mDefaultColor;
		}
		set {
			Init();
			mDefaultColor = value;
			ApplyColor();
		}
	}

	void Init () {
		if(mInitDone) {
			return;
		}
		mInitDone = true;
		if(tweenTarget == null) {
			tweenTarget = gameObject;
		}
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if(w != null) {
			mDefaultColor = w.color;
		}
	}

	/// <summary>Shows the enabled or the disabled colour; no fade runs here, so it is always immediate.</summary>
	public void UpdateColor (bool shouldBeEnabled, bool immediate) {
		Init();
		mLooksEnabled = shouldBeEnabled;
		ApplyColor();
	}

	void ApplyColor () {
		UIWidget w = (tweenTarget != null) ? tweenTarget.GetComponent<UIWidget>() : null;
		if(w != null) {
			w.color = mLooksEnabled ? mDefaultColor : disabledColor;
		}
	}
}

/// <summary>
/// A button: a click (OnClick, sent to its object) runs onClick while it is enabled. Enabled means
/// the component is enabled and its Collider, if any, too.
/// </summary>
public class UIButton : UIButtonColor {

	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled {
		get {
			if(!enabled) {
				return false;
			}
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set {
			Collider c = GetComponent<Collider>();
			if(c != null) {
				c.enabled = value;
			}
			else {
				enabled = value;
			}
			UpdateColor(value, false);
		}
	}

	void OnClick () {
		if(!isEnabled) {
			return;
		}
		EventDelegate.Execute(onClick);
	}
}

/// <summary>
/// Scales tweenTarget (default: its own transform) by `pressed` while pressed and by `hover` while
/// hovered, back to its own scale otherwise or when disabled. No easing: the scale is set at once.
/// </summary>
public class UIButtonScale : MonoBehaviour {

	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

	static readonly Vector3 sOne = new Vector3(1f, 1f, 1f);

	bool mStarted;
	Vector3 mScale;

	void Init () {
		if(mStarted) {
			return;
		}
		mStarted = true;
		if(tweenTarget == null) {
			tweenTarget = transform;
		}
		mScale = tweenTarget.localScale;
	}

	void OnDisable () {
		if(mStarted && tweenTarget != null) {
			tweenTarget.localScale = mScale;
		}
	}

	void OnPress (bool isPressed) {
		if(enabled) {
			SetScale(isPressed ? pressed : sOne);
		}
	}

	void OnHover (bool isOver) {
		if(enabled) {
			SetScale(isOver ? hover : sOne);
		}
	}

	void SetScale (Vector3 factor) {
		Init();
		tweenTarget.localScale = new Vector3(mScale.x * factor.x, mScale.y * factor.y, mScale.z * factor.z);
	}
}

/// <summary>
/// A bar with a value from 0 to 1 (clamped). A change of value runs onChange with
/// UIProgressBar.current set to this bar during the call.
/// </summary>
public class UIProgressBar : UIWidgetContainer {

	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 1f;

	public float value {
		get { return mValue; }
		set {
			float v = Mathf.Clamp01(value);
			if(v == mValue) {
				return;
			}
			mValue = v;
			UIProgressBar previous = current;
			current = this;
			try {
				EventDelegate.Execute(onChange);
			}
			finally {
				current = previous;
			}
		}
	}
}

/// <summary>A progress bar the player can drag; here its value is set by the scripts or the host.</summary>
public class UISlider : UIProgressBar {
}
