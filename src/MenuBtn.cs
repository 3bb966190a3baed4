/*
 * A menu button that broadcasts its MenuBtnType and optional parameter through the static
 * OnMenuBtn event. Awake copies belongsView from the nearest ancestor UIViewComponent and parses
 * any inspector parameter. A click, or Escape or Menu for back and menu buttons, is ignored unless
 * the top view is in belongsView, or the current view when no view is on top. clickThrough skips
 * that filter for clicks. A passing click plays its sound and then sends the event.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuBtn : MonoBehaviour {
	
	public static System.Action<MenuBtnType, object> OnMenuBtn;
	
	public MenuBtnType type;
	public bool clickThrough;
	[HideInInspector]
	public object parameter;
	public bool hasParameterFromInspector;
	public string parameterFromInspector;
	public MenuBtnPrmType parameterFromInspectorType;
	private List<UIViewType> belongsView;
	
	public bool isBackBtn;
	public bool isMenuBtn;

	public string AudioClipName = "btn_generic";

	void Awake () {
		Transform currentNode = transform.parent;
		// Walks up from the parent and stops at the first UIViewComponent. If none is found,
		// belongsView stays null and the view filter never applies.
		while(currentNode != null)
		{
			UIViewComponent target;
			if((target = currentNode.gameObject.GetComponent<UIViewComponent>()) != null)
			{
				belongsView = target.belongsView;
				break;
			}
			currentNode = currentNode.parent;
		}
		
		getParameterFromInspector();		
	}
	
	[ContextMenu("refresh parameter from inspector")]
	void getParameterFromInspector() {
		if(hasParameterFromInspector) {
			// Parses the inspector string by its declared type, a float with a point whatever the
			// locale. Malformed text throws here, inside Awake.
			switch(parameterFromInspectorType) {
			case MenuBtnPrmType._bool:
				parameter = bool.Parse(parameterFromInspector);
				break;
			case MenuBtnPrmType._float:
				parameter = float.Parse(parameterFromInspector, System.Globalization.CultureInfo.InvariantCulture);
				break;
			case MenuBtnPrmType._int:
				parameter = int.Parse(parameterFromInspector);
				break;
			case MenuBtnPrmType._string:
				parameter = parameterFromInspector;
				break;
			}
		}
	}
	
	void OnClick() {
		if(!enabled) {
			return;
		}
		
		// A top view other than None takes precedence over currentView when checking membership.
		if(!clickThrough && belongsView != null) {
			if(MenuController.GetInstance().GetTopView() != UIViewType.None)
			{
				if(!belongsView.Contains(MenuController.GetInstance().GetTopView()))
					return;
			}
			else if(!belongsView.Contains(MenuController.GetInstance().currentView))
				return;					
		}

		// An empty AudioClipName makes the click silent.
		if(!string.IsNullOrEmpty(AudioClipName)) {
			AudioController.GetInstance().PlaySE(AudioClipName);
		}

		sendEvent(type, parameter);
	}
	
	void Update() {
		// The key path applies the same view filter before calling OnClick, where it is checked
		// again unless clickThrough is set.
		if( (isBackBtn && Input.GetKeyDown(KeyCode.Escape)) || (isMenuBtn && Input.GetKeyDown(KeyCode.Menu)) ) {
			if(belongsView != null) {
				if(MenuController.GetInstance().GetTopView() != UIViewType.None)
				{
					if(!belongsView.Contains(MenuController.GetInstance().GetTopView()))
						return;
				}
				else if(!belongsView.Contains(MenuController.GetInstance().currentView))
					return;					
			}
			
			OnClick();
		}
	}
	
	public static void sendEvent(MenuBtnType type, object parameter) {
		// With no subscribers, the event is dropped.
		if(OnMenuBtn != null) {
			OnMenuBtn(type, parameter);
		}
	}
	
	
}
