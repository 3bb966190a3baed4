/*
 * Shows and hides one piece of UI as the MenuController's views change. Awake caches tween and
 * drag-camera state, subscribes to the controller's static view events, then opens or closes
 * depending on whether any view in belongsView is current or reported by ContainsView. Opening and
 * closing play an optional UIPlayTween plus lists of individual tweens, and flag every tween as
 * ongoing. As each tween reports finished, onTweenFinished clears its flag; once none remain, it
 * restores drag scrolling or deactivates the object. Completion is announced through the static
 * OnTransitionFinished events, once per view in belongsView.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIViewComponent : MonoBehaviour {

	/// <summary>
	/// Shared across instances and filled only by Disable All, so Enable All acts on whatever that
	/// last run found.
	/// </summary>
	public static UIViewComponent[] allComponents;

	/// <summary>
	/// Static, so every instance's transitions reach the same subscribers; both are checked for
	/// null before each call.
	/// </summary>
	public static Action<UIViewType> OnTransitionFinished_on;	
	public static Action<UIViewType> OnTransitionFinished_off;
	
	public List<UIViewType> belongsView;
	public TweenPlayer[] onTweens;
	public TweenPlayer[] offTweens;

	public GameObject[] onObjects;
	public GameObject[] offObjects;
	
	public UIPlayTween onPlayTween;	
	public UIPlayTween offPlayTween;
	/// <summary>
	/// Only used when offPlayTween is null: closing then plays onPlayTween in reverse.
	/// </summary>
	public bool isOffPlayTweenReverse;
	
	/// <summary>
	/// Seconds after a close with off tweens before disableObjs deactivates the object; zero or
	/// less disables the timer.
	/// </summary>
	public float disableTimeout;
	
	/// <summary>
	/// Only suppresses the open and close events and Awake's tweens; onViewAdded and onViewRemoved
	/// still play tweens.
	/// </summary>
	public bool doNotCloseOrOpenView;
	
	List<UIDraggableCamera> dragCameras;
	/// <summary>
	/// Parallel to dragCameras by index: the momentum each camera had at init, restored after
	/// closing zeroes it.
	/// </summary>
	List<float> momentumValues;

    public bool isOn;

	EventDelegate openDelegate;
	EventDelegate closeDelegate;
	EventDelegate closeReverseDelegate;

	/// <summary>
	/// True while a tween from the matching list is playing; the transition counts as finished only
	/// when every value is false.
	/// </summary>
	Dictionary<UITweener, bool> _onTweensOngoingState = new Dictionary<UITweener, bool>();
	Dictionary<UITweener, bool> _offTweensOngoingState = new Dictionary<UITweener, bool>();
	/// <summary>
	/// Keys are copied out first because assigning dictionary values while enumerating the
	/// dictionary itself throws.
	/// </summary>
	List<UITweener> tempKeys = new List<UITweener>();

	[ContextMenu("Enable All")]
	void enableAll () {
		foreach(UIViewComponent component in allComponents) {			
			component.gameObject.SetActive(true);
		}
	}

	[ContextMenu("Disable All")]
	void disableAll () {
		allComponents = FindObjectsOfType(typeof(UIViewComponent)) as UIViewComponent[];
		foreach(UIViewComponent component in allComponents) {			
			component.gameObject.SetActive(false);
		}
	}

	void Awake () {
		// init must run before any tween plays, since the finish callbacks and ongoing-state
		// entries it creates are what onTweenFinished relies on.
		init();
		addListeners();
		
		// A local that shadows the field; the field is set only in the branches below.
		bool isOn = false;
		if(belongsView.Contains(MenuController.GetInstance().currentView)) {
			isOn = true;
		}
		
		if(!isOn) {
			for(int i=0; i<belongsView.Count; i++) {
				if(MenuController.GetInstance().ContainsView( belongsView[i]) ) {
					isOn = true;
					break;
				}
			}
		}
		
		if(isOn) {
			this.isOn = true;
			if(!doNotCloseOrOpenView) {
				playOpenTween();
			}
			gameObject.SetActive(true);
		}
		else {
            this.isOn = false;
			if(!doNotCloseOrOpenView) {
				playCloseTween();
			}
			gameObject.SetActive(false);
		}
	}
	
	void Start () {
	}
	
	void OnDestroy() {
		removeListeners();
	}

	void init() {
		foreach(TweenPlayer t in onTweens) {
			// Copied into a fresh local so each closure captures its own tween rather than the
			// shared loop variable.
			TweenPlayer tween = t;
			tween.tween.onFinished.Add(new EventDelegate( delegate () {
				onTweenFinished(tween.tween);
			}));
			// Dictionary.Add throws if the same tween appears twice in onTweens.
			_onTweensOngoingState.Add(tween.tween, false);
		}

		foreach(TweenPlayer t in offTweens) {
			TweenPlayer tween = t;
			tween.tween.onFinished.Add(new EventDelegate( delegate () {
				onTweenFinished(tween.tween);
			}));
			_offTweensOngoingState.Add(tween.tween, false);
		}

		dragCameras = new List<UIDraggableCamera>();
		foreach(UIDraggableCamera d in GetComponentsInChildren<UIDraggableCamera>()) {
			dragCameras.Add(d);
		}
		
		momentumValues = new List<float>();
		for(int i=0; i<dragCameras.Count; i++) {
			momentumValues.Add(dragCameras[i].momentumAmount);
		}
	}

	void addListeners() {
		MenuController.OnViewChanged += onViewChanged;
		MenuController.OnViewAdded += onViewAdded;
		MenuController.OnViewRemoved += onViewRemoved;		
		MenuController.OnViewOpened += onViewOpened;
		MenuController.OnViewClosed += onViewClosed;		
	}

	void removeListeners() {
		MenuController.OnViewChanged -= onViewChanged;
		MenuController.OnViewAdded -= onViewAdded;
		MenuController.OnViewRemoved -= onViewRemoved;
		MenuController.OnViewOpened -= onViewOpened;
		MenuController.OnViewClosed -= onViewClosed;
	}

	/// <summary>
	/// Acts only when membership flips. With belongsView {A, B}, a change from A to B leaves both
	/// flags true and does nothing.
	/// </summary>
	void onViewChanged(UIViewType lastView, UIViewType thisView) {
		bool containsThis = belongsView.Contains(thisView);
		bool containsLast = belongsView.Contains(lastView);
		
		if(containsThis && !containsLast) {
			onViewAdded(thisView);
		}
		else if(!containsThis && containsLast) {			
			onViewRemoved(lastView);
		}		
	}

	void onViewOpened(UIViewType thisView) {
		if(!isOn && belongsView.Contains(thisView) && !doNotCloseOrOpenView) {
			playOpenTween();
		}
	}

	void onViewAdded(UIViewType thisView) {
		if(isOn) {
			return;
		}
		
		bool contains = belongsView.Contains(thisView);
		
		if(contains) {
			playOpenTween();
		}
	}

	public void playOpenTween() {
		if(disableTimeout > 0f) {
			// Stops a pending disableObjs from an earlier close, so reopening within the timeout
			// is not undone.
			StopCoroutine("disableObjs");
		}

		if(onPlayTween != null) {
			// Built once and reused, so Remove finds the same instance; it removes itself after
			// firing, so it fires once per play.
			if(openDelegate == null) {
				openDelegate = new EventDelegate( delegate () {
					foreach (UIViewType view in belongsView) 
					{
						if(OnTransitionFinished_on != null)
							OnTransitionFinished_on(view);
					}
					onPlayTween.onFinished.Remove(openDelegate);
				});
			}
			// Drops a pending reverse-close callback so an interrupted close does not raise the
			// off event.
			onPlayTween.onFinished.Remove(closeReverseDelegate);
			onPlayTween.onFinished.Add(openDelegate);
			onPlayTween.playDirection = AnimationOrTween.Direction.Forward;
			onPlayTween.Play(true);
		}
		gameObject.SetActive(true);

		isOn = true;
		foreach(GameObject obj in onObjects) {
			obj.SetActive(true);
		}

		foreach(TweenPlayer tp in offTweens) {
			tp.tween.enabled = false;
		}
		
		foreach(TweenPlayer tp in onTweens) {
			tp.tween.enabled = true;
			if(!tp.reverse) {
				// Forward tweens restart from their beginning; reverse tweens continue from
				// wherever they are.
				tp.tween.Play(!tp.reverse);
				tp.tween.ResetToBeginning();
				tp.tween.Play(!tp.reverse);
			}
			else {
				tp.tween.Play(!tp.reverse);
			}
		}

		tempKeys.Clear();
		foreach(KeyValuePair<UITweener, bool> pair in _onTweensOngoingState) {
			tempKeys.Add(pair.Key);
		}
		foreach(UITweener tempKey in tempKeys) {
			_onTweensOngoingState[tempKey] = true;
		}

		// With no on tweens, scrolling comes back at once.
		if(onTweens.Length == 0) {
			for(int i=0; i<dragCameras.Count; i++) {
				dragCameras[i].momentumAmount = momentumValues[i];
				dragCameras[i].enabled = true;
			}
		}

		// With nothing to wait for, completion is announced at once. When both exist, the on event
		// can fire from openDelegate and from onTweenFinished.
		if(onPlayTween == null && onTweens.Length == 0) {
			foreach (UIViewType view in belongsView) {
				if(OnTransitionFinished_on != null)
					OnTransitionFinished_on(view);
			}
		}

	}

	void onViewClosed(UIViewType thisView) {
		if(isOn && belongsView.Contains(thisView) && !doNotCloseOrOpenView) {
			playCloseTween();
		}
	}

	/// <summary>
	/// Closes only if no view in belongsView is current or still reported by ContainsView.
	/// </summary>
	void onViewRemoved(UIViewType thisView) {
		if(!this.isOn) {
			return;
		}
		if(!belongsView.Contains(thisView)) {
			return;
		}
		
		if(belongsView.Contains(MenuController.GetInstance().currentView)) {
			return;
		}
		
		bool isOn = false;
		for(int i=0; i<belongsView.Count; i++) {
			if(MenuController.GetInstance().ContainsView( belongsView[i]) ) {
				isOn = true;
				break;
			}
		}
		
		if(!isOn) {
			playCloseTween();
		}
	}

	public void playCloseTween() {
		// With offPlayTween set and no off tweens, nothing in this method deactivates the object.
		if(offPlayTween != null) {
			if(closeDelegate == null) {
				closeDelegate = new EventDelegate( delegate () {
					foreach (UIViewType view in belongsView) 
					{
						if(OnTransitionFinished_off != null)
							OnTransitionFinished_off(view);
					}
					offPlayTween.onFinished.Remove(closeDelegate);
				});
			}
			offPlayTween.onFinished.Add(closeDelegate);
			offPlayTween.Play(true);
		}
		else if(isOffPlayTweenReverse && onPlayTween != null) {
			if(closeReverseDelegate == null) {
				closeReverseDelegate = new EventDelegate( delegate () {
					foreach (UIViewType view in belongsView) 
					{
						if(OnTransitionFinished_off != null)
							OnTransitionFinished_off(view);
					}
					onPlayTween.onFinished.Remove(closeReverseDelegate);
				});
			}
			
			// Keeps the open callback from firing while the same tween plays backwards.
			onPlayTween.onFinished.Remove(openDelegate);
			onPlayTween.onFinished.Add(closeReverseDelegate);
			onPlayTween.playDirection = AnimationOrTween.Direction.Reverse;
			onPlayTween.Play(true);
		}
		
		isOn = false;

		if(offTweens.Length > 0) {
			// Stops the on tweens so they do not keep animating against the off tweens.
			foreach(TweenPlayer tp in onTweens) {
				tp.tween.enabled = false;
			}

			foreach(TweenPlayer tp in offTweens) {
				tp.tween.enabled = true;
				
				tp.tween.enabled = true;
				if(!tp.reverse) {
					tp.tween.Play(!tp.reverse);
					tp.tween.ResetToBeginning();
					tp.tween.Play(!tp.reverse);
				}
				else {
					tp.tween.Play(!tp.reverse);
				}
			}

			tempKeys.Clear();
			foreach(KeyValuePair<UITweener, bool> pair in _offTweensOngoingState) {
				tempKeys.Add(pair.Key);
			}			
			foreach(UITweener tempKey in tempKeys) {
				_offTweensOngoingState[tempKey] = true;
			}

			// Deactivates after the timeout even if some off tweens are still flagged ongoing.
			if(disableTimeout > 0f) {
				StartCoroutine("disableObjs", disableTimeout);
			}			
		}
		else if(offPlayTween == null && (onPlayTween == null || !isOffPlayTweenReverse)) {
			foreach(GameObject obj in offObjects) {
				obj.SetActive(false);
			}
			
			gameObject.SetActive(false);		
			
			foreach (UIViewType view in belongsView) 
			{
				if(OnTransitionFinished_off != null)
					OnTransitionFinished_off(view);
			}
		}
		
		// Scrolling stays off until an open finishes; the saved momentumValues bring it back.
		for(int i=0; i<dragCameras.Count; i++) {
			dragCameras[i].momentumAmount = 0f;
			dragCameras[i].enabled = false;
		}
	}
	
	#region Observers	
	/// <summary>
	/// Routes by list and by isOn. With on tweens X and Y, X finishing leaves Y flagged, so nothing
	/// happens. When Y then finishes, cameras return and the on event fires. An on tween finishing
	/// after a close is ignored.
	/// </summary>
	void onTweenFinished(UITweener tween) {
		if(_onTweensOngoingState.ContainsKey(tween) && isOn) {
			_onTweensOngoingState[tween] = false;
			bool finished = true;
			
			foreach(KeyValuePair<UITweener, bool> pair in _onTweensOngoingState) {
				if(pair.Value) {
					finished = false;
					break;
				}
			}
			
			if(finished) {
				for(int i=0; i<dragCameras.Count; i++) {
					dragCameras[i].momentumAmount = momentumValues[i];
					dragCameras[i].enabled = true;
				}				
				foreach (UIViewType view in belongsView) 
				{
					if(OnTransitionFinished_on != null)
						OnTransitionFinished_on(view);
				}	
			}
		}
		else if(!isOn && _offTweensOngoingState.ContainsKey(tween)) {
			_offTweensOngoingState[tween] = false;
			bool finished = true;
			
			foreach(KeyValuePair<UITweener, bool> pair in _offTweensOngoingState) {
				if(pair.Value) {
					finished = false;
					break;
				}
			}
			
			if(finished) {
				foreach(GameObject obj in offObjects) {
					obj.SetActive(false);
				}
				gameObject.SetActive(false);
				
				foreach (UIViewType view in belongsView) 
				{
					if(OnTransitionFinished_off != null)
						OnTransitionFinished_off(view);
				}				
			}
		}
	}
	#endregion

	/// <summary>
	/// Same teardown as the off branch of onTweenFinished; started and stopped by name.
	/// </summary>
	IEnumerator disableObjs(float sec) {
		yield return new WaitForSeconds(sec);
		
		foreach(GameObject obj in offObjects) {
			obj.SetActive(false);
		}
		gameObject.SetActive(false);
		
		foreach (UIViewType view in belongsView) 
		{
			if(OnTransitionFinished_off != null)
				OnTransitionFinished_off(view);
		}
	}
}
