/*
 * Runs the pre-stage item selection screen. It lists each consumable with its gold price and owned
 * count, toggles selections, and puts the selected list into the start button's parameter. It also
 * shows energy hearts with a regeneration countdown, the current stage mission and the level bonus
 * multipliers. Data refreshes on view add or open and on user data changes, while item selection
 * events go through toggleCS.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumablesSelectViewController : MonoBehaviour {
	
	public MenuBtn mbtn_start_stage;
	public UISprite uis_desc_panel_selected_icon;
	public UILabel uil_desc_panel_selected_desc;
	public GameObject go_desc_panel_selection_grp;
	public GameObject go_desc_panel_non_selection_grp;
	
	/// <summary>
	/// cs_types and the uis_cs/uil_cs arrays are parallel by index; each array must be at least as
	/// long as cs_types.
	/// </summary>
	public Values.CS_TYPE[] cs_types;
	public UISprite[] uis_cs_bgs;
	public UILabel[] uis_cs_prices;
	public UISprite[] uis_cs_frees;
	public UILabel[] uil_cs_free_vals;
	
	//Energy
	public UISprite[] energySpr;
	public UILabel energyLabel;
	public ParticleSystem energyParticleSys;
	/// <summary>
	/// The first refresh only records the heart count; later refreshes compare against
	/// _lastHeartCount to play the loss effect.
	/// </summary>
	private bool _firstTimeShowHeart = true;
	private int _lastHeartCount = 0;
	
	
	
	public GameObject missionClearObj;
	public UILabel missionLbl;
	public UILabel playerMultiple;
	
	public GameObject quitBtn;
	
	/// <summary>
	/// The start button's parameter holds this same list object, so later toggles also change what
	/// the button carries.
	/// </summary>
	private List<Values.CS_TYPE> selectedCS = new List<Values.CS_TYPE>();
	
	void ev_viewOn(UIViewType type)
	{
		if(type == UIViewType.Item_select){
			setElements_static();
		}
	}
	
	void ev_selectedItem(string item)
	{
		// Item and GA selections both map the id string to a consumable type and toggle it.
		Values.CS_TYPE type = Values.CS_ID_TO_TYPE(item);
		toggleCS(type);
	}
	
	void ev_dataUpdated()
	{
		if(gameObject.activeInHierarchy)
		{
			setElements_static();
		}
	}
	
	void Awake ()
	{
		MenuController.OnViewAdded += ev_viewOn;
		MenuController.OnViewOpened += ev_viewOn;
		
		MenuController.OnSelectedItem += ev_selectedItem;
		MenuController.OnSelectedGA += ev_selectedItem;
		
		UserController.OnDataChange += ev_dataUpdated;
	}
	
	void OnDestroy()
	{
		MenuController.OnViewAdded -= ev_viewOn;
		MenuController.OnViewOpened -= ev_viewOn;
		
		MenuController.OnSelectedItem -= ev_selectedItem;
		MenuController.OnSelectedGA -= ev_selectedItem;
		
		UserController.OnDataChange -= ev_dataUpdated;
	}
	
	void resetDescPanel()
	{
		go_desc_panel_non_selection_grp.SetActive(true);
		go_desc_panel_selection_grp.SetActive(false);
	}
	
	void resetSelections()
	{
		for(int i=0; i<cs_types.Length; i++){
			uis_cs_bgs[i].spriteName = Strings.SpriteNames.itemSelectionBG(false);
		}
		selectedCS.Clear();
	}
	
	void toggleCSBG(int index,bool selected)
	{
		uis_cs_bgs[index].spriteName = Strings.SpriteNames.itemSelectionBG(selected);
	}
	
	void setElements_static()
	{
		for(int i=0;i<cs_types.Length;i++)
		{
			uis_cs_prices[i].text = "" + PriceController.CS(cs_types[i]).gold;
			int count = UserController.getInstance().getConsumable(cs_types[i]);
			// An owned count above zero shows the free badge with that count; otherwise the badge
			// is hidden.
			if(count>0){
				uis_cs_frees[i].gameObject.SetActive(true);
				uil_cs_free_vals[i].text = ""+count;
			}else{
				uis_cs_frees[i].gameObject.SetActive(false);
			}
			// Reapplies selection highlights so a data refresh keeps the current choices visible.
			toggleCSBG(i,selectedCS.Contains(cs_types[i]));
		}
		
		// Bonuses are scaled to percentages for the localized format, e.g. EndScore 0.25 gives 25.
		playerMultiple.text = string.Format( Localization.instance.Get("character_multiple"), UserController.getInstance().LvlBonus.EndScore * 100f, UserController.getInstance().LvlBonus.EndGold  *100f) ;
		
		missionLbl.text = ValrelioStageInfoController.GetInstance().getCurValrelioStageMissionDes();
		missionClearObj.SetActive(ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mbClear);
		
		var energy = UserController.getInstance().Life;
		// Exactly five hearts are drawn, so energySpr needs at least five entries; Life 3 lights
		// the first three.
		for (var i = 0; i < 5; i++) {
			energySpr[i].enabled = i + 1 <= energy;
		}
		
		if(_firstTimeShowHeart)
		{
			_firstTimeShowHeart = false;
		}else
		{
			// When life dropped, the particle moves to the x of the last lit heart: previous count
			// 3 uses index 2, and counts above 5 use index 4.
			if(_lastHeartCount > energy)
			{
				Vector3 pos = energyParticleSys.transform.position;
				pos.x = energySpr[_lastHeartCount <= 5 ? _lastHeartCount-1:4].cachedTransform.position.x;
				energyParticleSys.transform.position = pos;
				energyParticleSys.Play();
			}
		}
		_lastHeartCount = energy;
		
	}
	
	void setDescPanel(Values.CS_TYPE type)
	{
		go_desc_panel_non_selection_grp.SetActive(false);
		go_desc_panel_selection_grp.SetActive(true);
		
		uil_desc_panel_selected_desc.text = Strings.CSName(type);
		uis_desc_panel_selected_icon.spriteName = Strings.SpriteNames.Consumable(type);
	}
	
	void toggleCS(Values.CS_TYPE type)
	{
		// getCSIndex returns 0 for a type not in cs_types, so an unknown type would toggle the
		// first slot's background.
		int index = getCSIndex(type);
		if(selectedCS.Contains(type)){
			selectedCS.Remove(type);
			// Deselecting clears the description panel even if other items remain selected.
			resetDescPanel();
			toggleCSBG(index,false);
		}else{
			// All_in_one is exclusive: choosing it clears every other selection, and choosing any
			// other item drops All_in_one.
			if(type == Values.CS_TYPE.All_in_one)
			{
				resetSelections();
			}else if(selectedCS.Contains(Values.CS_TYPE.All_in_one))
			{
				selectedCS.Remove(Values.CS_TYPE.All_in_one);
				toggleCSBG(getCSIndex(Values.CS_TYPE.All_in_one),false);
			}
			selectedCS.Add(type);
			setDescPanel(type);
			toggleCSBG(index,true);
		}
		updateStageStartParams();
	}
	
	int getCSIndex(Values.CS_TYPE type)
	{
		for(int i=0;i<cs_types.Length;i++){
			if(cs_types[i] == type)
				return i;
		}
		return 0;
	}
	
	void updateStageStartParams(){
		mbtn_start_stage.parameter = selectedCS;
	}
	
	void Start(){
		resetDescPanel();
		
		
	}
	
	void OnEnable()
	{
		// Updates the energy label at once and then every second while enabled; OnDisable cancels
		// the repeat.
		InvokeRepeating("SetEnergyLabel", 0, 1);
		refreshingEnergy = false;
	}
	
	void OnDisable()
	{
		CancelInvoke("SetEnergyLabel");
		// Stopping and clearing keeps a half-played loss effect from reappearing when the view is
		// shown again.
		energyParticleSys.Stop();
		energyParticleSys.Clear();
	}
	
	private bool refreshingEnergy = false;
	private void SetEnergyLabel()
	{
		if(refreshingEnergy)return;
		
		// Below five hearts with a nonzero regen time, shows the countdown as m:ss, e.g. 125
		// seconds gives "2:05"; negative times show 0:00.
		if ( UserController.getInstance().Life < 5 && UserController.getInstance().LifeRegenTime != 0 )
		{
			double time = UserController.getInstance().LifeRegenTime;
			if(time < 0){
				time = 0;
			}
			var minutes = ((int)time / 60).ToString();
			var seconds = ((int)time % 60).ToString("00");
			energyLabel.text = minutes + ":" + seconds;
		}
		else
		{
			// Otherwise shows life above five: Life 7 gives 2, and at or below five the clamp
			// gives 0.
			energyLabel.text = Mathf.Clamp(UserController.getInstance().Life-5, 0, UserController.getInstance().Life - 5).ToString();
		}
	}
}
