// Replaces NGUI: the widgets (UIRect, UIWidget, UILabel, UIBasicSprite, UISprite, UITexture) and
// the layout pieces (UIWidgetContainer, UIGrid, UIScrollView, UIDraggableCamera, UIInput).
// Nothing is drawn: the widgets keep the values the scripts and the host read back.
using UnityEngine;

/// <summary>Base of everything with a rectangle on screen.</summary>
public class UIRect : MonoBehaviour {

	/// <summary>An edge anchored to a target; kept as set (no layout pass runs here).</summary>
	[System.Serializable]
	public class AnchorPoint {
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();

	public GameObject cachedGameObject {
		get { return gameObject; }
	}

	public Transform cachedTransform {
		get { return transform; }
	}
}

/// <summary>A widget: colour (with alpha) and a size in pixels.</summary>
public class UIWidget : UIRect {

	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	public Color color {
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha {
		get { return mColor.a; }
		set {
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	/// <summary>Never below 2, as in NGUI.</summary>
	public int width {
		get { return mWidth; }
		set { mWidth = Mathf.Clamp(value, 2, int.MaxValue); }
	}

	public int height {
		get { return mHeight; }
		set { mHeight = Mathf.Clamp(value, 2, int.MaxValue); }
	}
}

public class UILabel : UIWidget {

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;

	/// <summary>Never null: null is stored as "".</summary>
	public string text {
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public int fontSize {
		get { return mFontSize; }
		set { mFontSize = Mathf.Clamp(value, 0, 256); }
	}
}

public class UIBasicSprite : UIWidget {

	[SerializeField] float mFillAmount = 1f;

	/// <summary>How much of a filled sprite shows, 0..1.</summary>
	public float fillAmount {
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite {

	[SerializeField] string mSpriteName = "";

	public string spriteName {
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}
}

public class UITexture : UIBasicSprite {

	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Rect uvRect {
		get { return mRect; }
		set { mRect = value; }
	}
}

/// <summary>Base of the controls that hold widgets (buttons, sliders, grids).</summary>
public class UIWidgetContainer : MonoBehaviour {
}

/// <summary>
/// Lays its active children out in one column, cellHeight apart, from its own origin downwards
/// (x and z of each child kept), in child order. Setting repositionNow does it on the next Update.
/// </summary>
public class UIGrid : UIWidgetContainer {

	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;

	protected void Update () {
		if(repositionNow) {
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition () {
		int row = 0;
		foreach(Transform child in transform) {
			if(!child.gameObject.activeSelf) {
				continue;
			}
			Vector3 pos = child.localPosition;
			pos.y = 0f - row * cellHeight;
			child.localPosition = pos;
			row++;
		}
	}
}

/// <summary>A scrolled area. Nothing scrolls here; the scripts only show, hide and anchor to it.</summary>
public class UIScrollView : MonoBehaviour {
}

/// <summary>A camera dragged by touch; the scripts save, zero and restore its momentum.</summary>
public class UIDraggableCamera : MonoBehaviour {

	public float momentumAmount = 35f;
}

/// <summary>A text field: its label shows the typed value, or defaultText while the value is empty.</summary>
public class UIInput : MonoBehaviour {

	public UILabel label;

	[SerializeField] string mDefaultText = "";
	[SerializeField] string mValue = "";

	public string defaultText {
		get { return mDefaultText; }
		set {
			mDefaultText = value ?? "";
			if(string.IsNullOrEmpty(mValue) && label != null) {
				label.text = mDefaultText;
			}
		}
	}

	public string value {
		get { return mValue; }
		set {
			mValue = value ?? "";
			if(label != null) {
				label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
			}
		}
	}
}
