/*
 * Shows one character's details in the Character view and keeps them current. Character numbers
 * run from 1 to maxCharNum, while RolesController uses 0-based role indexes, so lookups subtract
 * one and the view opens at CurrentRoleIndex + 1. View, button and role-data events all lead to
 * setElementsFromIndex_real. It records the number in _currentCharNum, fills the labels and sets
 * the prev/next, select and unlock buttons. Awake subscribes the handlers and OnDestroy removes
 * the same ones.
 */
using UnityEngine;
using System.Collections;

public class CharacterViewController : MonoBehaviour {
	
	public UILabel nameLabel;
	public UILabel lvLabel;
	public UILabel gradeLabel;
	public UILabel playerMultiplierLabel;
	
	public MenuBtn infoBtn;
	public MenuBtn prevBtn;
	public MenuBtn nextBtn;
	
	public UILabel skillLabel;
	
	public MenuBtn selectBtn;
	public UILabel selectBtnLabel;
	
	public MenuBtn price2Btn;
	public UILabel price2Label;
	public UISprite priceIcon;
	
	public MenuBtn lvBtn;
	
	/// <summary>
	/// The 1-based character number on screen; reopening the view and data refreshes redraw this
	/// one.
	/// </summary>
	private int _currentCharNum;
	public int maxCharNum = 7;
	
	
	public delegate void IntGoGoGoGoDelegate(int i , GameObject go ,GameObject go1,GameObject go2,GameObject go3);
	
	void ev_viewAdded(UIViewType type)
	{
		if(type == UIViewType.Character)
		{
			// Adding the view starts at the active role, e.g. CurrentRoleIndex 0 shows character
			// 1.
			setElementsFromIndex_real(RolesController.getInstance().CurrentRoleIndex + 1);
		}
	}
	
	void ev_viewOpened(UIViewType type)
	{
		if(type == UIViewType.Character)
		{
			// Reopening keeps whichever character was last shown rather than jumping back to the
			// active one.
			setElementsFromIndex_real(_currentCharNum);
		}
	}
	
	void ev_charLvlUp(int i,int j)
	{
		// Redraws only while the view is active in the hierarchy, so hidden views skip the
		// refresh.
		if(gameObject.activeInHierarchy)
		{
			setElementsFromIndex(_currentCharNum);
		}
	}
	
	void ev_charUnlocked(int i)
	{
		if(gameObject.activeInHierarchy)
		{
			setElementsFromIndex(_currentCharNum);
		}
	}
	
	void ev_menuBtn(MenuBtnType type,object parameter)
	{
		// Stepping is bounded: next only below maxCharNum, prev only above 1, e.g. at 7 with
		// maxCharNum 7 next does nothing.
		if(type == MenuBtnType.select_next_char && _currentCharNum < maxCharNum)
		{
			setElementsFromIndex(_currentCharNum + 1);
		}
		if(type == MenuBtnType.select_prev_char && _currentCharNum > 1)
		{
			setElementsFromIndex(_currentCharNum - 1);
		}
	}
	
	void ev_rDataUpdated()
	{
		if(gameObject.activeInHierarchy)
		{
			setElementsFromIndex(_currentCharNum);
		}
	}
	
	void Awake ()
	{
		MenuController.OnViewAdded += ev_viewAdded;
		MenuController.OnViewOpened += ev_viewOpened;
		MenuBtn.OnMenuBtn += ev_menuBtn;
		// setElementsFromIndex takes the event's int argument as the character number to draw.
		RolesController.OnRoleDataChange += setElementsFromIndex;
	}
	
	void OnDestroy()
	{
		MenuController.OnViewAdded -= ev_viewAdded;
		MenuController.OnViewOpened -= ev_viewOpened;
		MenuBtn.OnMenuBtn -= ev_menuBtn;
		RolesController.OnRoleDataChange -= setElementsFromIndex;
	}
	
	void setElementsFromIndex(int i)
	{
		setElementsFromIndex_real(i);
	}
	
	IEnumerator setElementsFromIndex_delayed(int i )
	{
		// Waits one frame before redrawing; this only runs when started with StartCoroutine.
		yield return null;
		setElementsFromIndex_real(i);
	}
	
	void setElementsFromIndex_real(int i )
	{
		_currentCharNum = i;
		RenderCharacterController.GetInstance().selectCharacter(i.ToString());
		// Converts to the 0-based role index, e.g. character 3 reads role 2.
		Role role = RolesController.getInstance().getRole(i-1);
		nameLabel.text = role.Name;
		lvLabel.text = role.Level.ToString();
		gradeLabel.text = role.Grade;
		playerMultiplierLabel.text = role.MaxLevel.ToString();
		
		skillLabel.text = role.BonusDescribe;
		infoBtn.parameter = i;
		
		// Disabling the collider blocks clicks and UpdateColor shows the disabled state, so prev
		// is off at 1 and next at maxCharNum.
		prevBtn.GetComponent<Collider>().enabled = (i > 1);
		prevBtn.GetComponent<UIButton>().UpdateColor(i > 1,true);
		nextBtn.GetComponent<Collider>().enabled = i < maxCharNum;
		nextBtn.GetComponent<UIButton>().UpdateColor(i < maxCharNum,true);
		
		// The select button exists only for unlocked roles; if this character is already the
		// active role it reads "Selected" and cannot be clicked.
		selectBtn.gameObject.SetActive(!role.IsLocked );
		selectBtn.type = MenuBtnType.select_char;
		selectBtn.parameter = i;
		if(RolesController.getInstance().CurrentRoleIndex == i -1)
		{
			selectBtnLabel.text = Localization.instance.Get("Selected");
			selectBtn.GetComponent<Collider>().enabled = false;
			selectBtn.GetComponent<UIButton>().UpdateColor(false,true);
		}else
		{
			selectBtnLabel.text = Localization.instance.Get("Select");
			selectBtn.GetComponent<Collider>().enabled = true;
			selectBtn.GetComponent<UIButton>().UpdateColor(true,true);
		}
		
		// The unlock button appears only for locked roles and carries the character number as its
		// parameter.
		price2Btn.gameObject.SetActive(role.IsLocked);
		price2Btn.type = MenuBtnType.unlock_char;
		price2Btn.parameter = i;
		lvBtn.parameter = i;
		
		// A gem price takes precedence; only when gems is 0 or less is the gold price shown with
		// the coin icon.
		if(role.UnlockPrice.gems > 0)
		{
			priceIcon.spriteName = "ui_icon_gem";
			price2Label.text = role.UnlockPrice.gems.ToString();
		}else
		{
			priceIcon.spriteName = "ui_icon_coin";
			price2Label.text = role.UnlockPrice.gold.ToString();
			
		}

	}
}
