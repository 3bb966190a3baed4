/*
 * Shows gift progress and pending draws when the Gift view is added or opened and after each gift
 * draw, enabling the gift button only while draws remain.
 */
using UnityEngine;

public class GiftViewController : MonoBehaviour {
	public UISlider giftBar;
	public GameObject giftObj;
	public UILabel giftLabel;
	public UIButton giftBtn;
	
	void ev_viewAdd(UIViewType obj)
	{
		if(obj == UIViewType.Gift)
		{
			setElements();
		}
	}
	
	void Awake ()
	{
		MenuController.OnViewOpened += ev_viewAdd;
		MenuController.OnViewAdded += ev_viewAdd;
		GiftController.OnDrawnGift += setElements;
	}
	
	void OnDestroy()
	{
		MenuController.OnViewOpened -= ev_viewAdd;
		MenuController.OnViewAdded -= ev_viewAdd;
		GiftController.OnDrawnGift -= setElements;
	}
	
	void setElements()
	{
		// The bar is inverted, e.g. progress 0.3 shows 0.7.
		giftBar.value = 1-GiftController.getInstance().GiftProgress;
		// With draws available, the count badge appears and the button is clickable; with none,
		// both are hidden or disabled.
		if(GiftController.getInstance().GiftDrawCount>0)
		{
			giftObj.SetActive(true);
			giftLabel.text = "" + GiftController.getInstance().GiftDrawCount;
			giftBtn.GetComponent<Collider>().enabled = true;
			giftBtn.UpdateColor(true ,true);
		}else
		{
			giftObj.SetActive(false);
			giftBtn.GetComponent<Collider>().enabled = false;
			giftBtn.UpdateColor(false ,true);
		}
	}
}
