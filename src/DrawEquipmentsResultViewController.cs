/*
 * Shows the equipment just drawn when the Draw_equ_result view is added, then plays its reveal.
 * setElements fills the sprites and message from AttributeController and raises pendingAnimation,
 * and the next Update consumes that flag once.
 */
using UnityEngine;

public class DrawEquipmentsResultViewController : MonoBehaviour {
	
	public UISprite drawnSpr;
	public UISprite drawnSprEff;
	public UISprite drawnGradeSpr;
	public UIPlayTween action;
	public UILabel message;
	
	private bool pendingAnimation = false;
	
	void Awake()
	{
		MenuController.OnViewAdded += setElements;
	}
	
	void OnDestroy()
	{
		MenuController.OnViewAdded -= setElements;
	}
	
	void setElements(UIViewType type)
	{
		if(type != UIViewType.Draw_equ_result)
			return;
		
		Attribute attr = AttributeController.getInstance().DrawAttribute;
		
		// Defers the sound and tween start to Update rather than playing them inside the event
		// handler.
		pendingAnimation = true;
		
		drawnGradeSpr.spriteName = attr.getGradeIcon();
		drawnSpr.spriteName = attr.Icon;
		drawnSprEff.spriteName = attr.Icon;
		message.text = AttributeController.getInstance().DrawMessage;
	}
	
	void Update()
	{
		if(pendingAnimation){
			AudioController.GetInstance().PlaySE("ui_upgrade");
			pendingAnimation = false;
			// Includes inactive children and resets only group 0 tweeners, so the reveal restarts
			// from its first frame on every draw.
			UITweener[] uitweens = action.GetComponentsInChildren<UITweener>(true);
			foreach(UITweener ut in uitweens){
				if(ut.tweenGroup == 0){
					ut.ResetToBeginning();
				}
			}
			action.Play(true);
		}
	}
	
}
