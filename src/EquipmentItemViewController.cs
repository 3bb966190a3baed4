/*
 * Draws one entry in the equipment list. num, set by the list builder, selects the attribute. init
 * runs whenever the Equipments view is added or reopened and fills name, bonus text, max level,
 * icon and grade. It then styles the entry as locked or owned.
 */
using UnityEngine;

public class EquipmentItemViewController : MonoBehaviour {
	
	public UILabel nameLabel;
	public UILabel descLabel;
	public UILabel lvDescLabel;
	public UILabel mulDescLabel;
	public UISprite iconSpr;
	public UISprite gradeSpr;
	public UISprite bgSpr;
	public UISprite iconBgSpr;
	public UISprite iconBgGridSpr;
	public GameObject lockerObj;
	/// <summary>
	/// Default tints in 0-255 units: the NoEqu pair is darker for locked entries, and the HaveEqu
	/// pair is brighter for owned ones.
	/// </summary>
	public Color iconBgSprColor_NoEqu = new Color(3f/255f, 20f/255f, 23f/255f);
	public Color iconBgGridSprColor_NoEqu = new Color(0f, 40f/255f, 47f/255f);
	public Color iconBgSprColor_HaveEqu = new Color(0f, 43f/255f, 51f/255f);
	public Color iconBgGridSprColor_HaveEqu = new Color(0f, 89f/255f, 103f/255f);
	
	/// <summary>
	/// Index of the attribute in AttributeController that this entry shows.
	/// </summary>
	public int num;
	
	void Awake ()
	{
		MenuController.OnViewAdded += onViewAdd;
		MenuController.OnViewOpened += onViewAdd;
	}	
	
	void OnDestroy()
	{
		MenuController.OnViewAdded -= onViewAdd;
		MenuController.OnViewOpened -= onViewAdd;
	}
	
	void onViewAdd(UIViewType type)
	{
		if(type == UIViewType.Equipments)
		{
			init();
		}
	}
	
	public void init()
	{
		Attribute attr = AttributeController.getInstance().getAttribute(num);
		nameLabel.text = attr.Name;
		descLabel.text = attr.BonusDescribe;
		// The localized "MAX_level" string is used as a format filled with the attribute's
		// MaxLevel.
		mulDescLabel.text = string.Format(Localization.instance.Get("MAX_level"),attr.MaxLevel);
		lockerObj.SetActive(attr.IsLocked);
		
		iconSpr.spriteName = attr.Icon;
		gradeSpr.spriteName = attr.getGradeIcon();
		
		// Locked entries show a black icon silhouette, gray grade and dim backgrounds with an
		// upper-cased "Locked" label; unlocked ones are tinted white with a level caption.
		if(attr.IsLocked){
			lvDescLabel.text = Localization.instance.Get("Locked").ToUpper();
			iconSpr.color = Color.black;
			gradeSpr.color = Color.gray;
			iconBgSpr.color = iconBgSprColor_NoEqu;
			iconBgGridSpr.color = iconBgGridSprColor_NoEqu;
		}else{
			lvDescLabel.text = string.Format(Localization.instance.Get("Lv {0}"),attr.Level);
			iconSpr.color = Color.white;
			gradeSpr.color = Color.white;
			iconBgSpr.color = iconBgSprColor_HaveEqu;
			iconBgGridSpr.color = iconBgGridSprColor_HaveEqu;
		}
		
	}
}
