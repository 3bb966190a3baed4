/*
 * Polls the keys in Update once per frame and raises the static InputEvent for each arrow pressed
 * that frame, so two keys give two events, in the order left, right, up, down.
 */
using UnityEngine;

/// <summary>
/// Turns the arrow keys into the swipes the runner listens to.
/// </summary>
public class InputController : MonoBehaviour {
	public enum inputAction {
		swipeLeft,
		swipeRight,
		swipeUp,
		swipeDown
	}

	public delegate void InputEventHandler(inputAction action);

	public static event InputEventHandler InputEvent;

	void Update () {
		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			sendEvent(inputAction.swipeLeft);
		}
		if (Input.GetKeyDown(KeyCode.RightArrow)) {
			sendEvent(inputAction.swipeRight);
		}
		if (Input.GetKeyDown(KeyCode.UpArrow)) {
			sendEvent(inputAction.swipeUp);
		}
		if (Input.GetKeyDown(KeyCode.DownArrow)) {
			sendEvent(inputAction.swipeDown);
		}
	}

	/// <summary>
	/// Skips the raise when nothing is subscribed, since invoking a null event throws.
	/// </summary>
	static void sendEvent(inputAction action) {
		if (InputEvent != null) {
			InputEvent(action);
		}
	}
}
