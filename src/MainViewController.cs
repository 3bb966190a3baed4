/*
 * Runs the main title screen: energy icons and the life regen timer, the gift counter and bar, the
 * mail badge, and a ranking list of 20 rows plus an optional row for the player. MenuController
 * view events mark a refresh as pending and redraw at once if the object is active. OnEnable
 * applies the pending ranking and mail refresh, then schedules repeating timer and badge updates
 * that OnDisable cancels. Ranking rows reuse the grid's children, extra rows are instantiated from
 * rankingItem, and leftover children are hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainViewController : MonoBehaviour {
	
	public UISprite[] energySpr;
	public UILabel energyLabel;

	public UIScrollView rankingScrollView;
	public UIGrid rankingGrid;
	public GameObject rankingItem;
	
	public GameObject messageObj;
	public UILabel messageLabel;
	
	public GameObject giftObj;
	public UILabel giftLabel;
	public UISprite giftBar;
	
	public UISprite charSpr;
	
	private bool refreshingEnergy;
	
	private bool pendUpdateElements = false;
	
	void ev_viewAdded(UIViewType obj) {
		if(obj == UIViewType.Title_Main) {
			// The flag is set before the active check, so an inactive view still refreshes its
			// ranking and mail when it is next enabled.
			pendUpdateElements = true;
			
			if(!gameObject.activeInHierarchy) {
				return;
			}
			
			SetViewElements();
			SetRankingList();
		}
	}
	
	void ev_viewOpened(UIViewType obj) {
		if(obj == UIViewType.Title_Main) {
			pendUpdateElements = true;
			
			if(!gameObject.activeInHierarchy) {
				return;
			}
			
			SetViewElements();
			SetRankingList();
		}
	}
	
	void ev_viewRemoved(UIViewType obj) {
		if(obj == UIViewType.Title_Main) {
			StopCoroutine("setElements");
		}
	}
	
	void ev_scoreUpdated() {
		SetRankingList();
	}
	
	void Awake () {
		MenuController.OnViewAdded += ev_viewAdded;
		MenuController.OnViewOpened += ev_viewOpened;
		MenuController.OnViewRemoved += ev_viewRemoved;
	}
	
	void OnDestroy() {
		MenuController.OnViewAdded -= ev_viewAdded;
		MenuController.OnViewOpened -= ev_viewOpened;
		MenuController.OnViewRemoved -= ev_viewRemoved;
	}
	
	void onRDataUpdated() {
		// Clearing this lets SetEnergyLabel write the label again. The view is then redrawn if it
		// is active.
		refreshingEnergy = false;
		
		if(!gameObject.activeInHierarchy) {
			return;
		}
		
		SetViewElements();
	}
	
	void OnEnable() {
		if(pendUpdateElements) {
			StartCoroutine("refreshRanking");
			refreshMessages();
			pendUpdateElements = false;
		}
		// The life timer updates every second and mail count every second after a one-second
		// delay; both are cancelled in OnDisable.
		InvokeRepeating("SetEnergyLabel", 0, 1);
		InvokeRepeating("refreshMessages", 1f, 1f);
		
		SetViewElements();
		refreshingEnergy = false;
	}
	
	void OnDisable() {
		CancelInvoke("SetEnergyLabel");
		StopCoroutine("refreshRanking");
		CancelInvoke("refreshMessages");
	}
	
	void SetEnergyLabel() {
		// While refreshingEnergy is true, the label is left as it is.
		if(refreshingEnergy) {
			return;
		}

		// The countdown shows only below 5 lives with a nonzero regen time, and negative times
		// clamp to 0. For example, 125 seconds gives "2:05". Otherwise the label shows lives above
		// 5, so Life 7 shows "2".
		if (UserController.getInstance().Life < 5
			&& UserController.getInstance().LifeRegenTime != 0)
		{
			double leftTimeDouble = UserController.getInstance().LifeRegenTime;
			double work = ((leftTimeDouble < 0) ? 0 : leftTimeDouble);
			string m = ((int)(work / 60)).ToString();
			string s = (((int)work) % 60).ToString("00");
			energyLabel.text = m + ":" + s;
		}
		else
			energyLabel.text = Mathf.Clamp(UserController.getInstance().Life - 5, 0, UserController.getInstance().Life - 5).ToString();
	}
	
	void SetViewElements() {
		if(charSpr != null) {
			charSpr.spriteName = Strings.SpriteNames.CharSqu(RolesController.getInstance().CurrentRoleIndex);
		}
		
		SetGift();

		int currentLife = UserController.getInstance().Life;
		// Five icons are used, and icon i is on when i+1 <= Life. So Life 3 lights the first three
		// and Life 0 lights none.
		for(int i = 0; i < 5; ++i)
		{
			energySpr[i].enabled = ((i + 1) <= currentLife);		
		}
	}	
	
	IEnumerator refreshRanking()
	{
		SetRankingList();
		yield break;
	}
	
	void SetRankingList()
	{
		List<GameObject> itemList = new List<GameObject>();
		// Snapshots the existing children first, so rows instantiated below are not counted as
		// reusable.
		foreach (Transform child in rankingGrid.transform)
        {
			itemList.Add(child.gameObject);
		}

		int i = 0;
		for(; i < 20; i++)
		{
			// Reuses child i if there is one, otherwise instantiates the prefab. Rows are spaced
			// 100 apart going down, so row 3 sits at y -300.
			GameObject item = (i < itemList.Count) ? itemList[i] : GameObject.Instantiate(rankingItem);
			item.name = "item " + i;
			item.transform.parent = rankingGrid.transform;
            item.transform.localPosition = new Vector3(0, -100 * i, 0);
            item.transform.localScale = new Vector3(1f, 1f, 1f);
            item.transform.rotation = Quaternion.identity;

			RankingListItem item_t = item.GetComponent<RankingListItem>();
			item_t.updataItem(i);
		}
		
		Ranking selfData = RankingListController.getInstance().getRankingBySelf();
		// The player's own row is appended at slot 20 only when their rank is above 20 and their
		// score is positive.
		if (selfData.Number >20 && selfData.Score > 0)
		{
			GameObject item = (i < itemList.Count) ? itemList[i] : GameObject.Instantiate(rankingItem);
			item.name = "item " + i;
			item.transform.parent = rankingGrid.transform;
            item.transform.localPosition = new Vector3(0, -100 * i, 0);
            item.transform.localScale = new Vector3(1f, 1f, 1f);
            item.transform.rotation = Quaternion.identity;

			RankingListItem item_t = item.GetComponent<RankingListItem>();
			item_t.updataItem(i);	
			item.SetActive(true);
			// Skips past the self row slot, so only a filled self row stays shown.
			i++;
		}

		// Any pooled child past the last filled slot is hidden.
		for(; i < itemList.Count; i++)
		{
			itemList[i].SetActive(false);
		}

		// Asks the UIGrid to lay out its children again.
		rankingGrid.repositionNow = true;

	}
	
	public void refreshMessages() {
		int count = MailController.getInstance().getMailsCount();
		if(count > 0)
		{
			messageObj.SetActive(true);
			messageLabel.text = count.ToString();
		}
		else
		{
			messageObj.SetActive(false);
		}
	}
	
	void SetGift() {
		giftObj.SetActive(GiftController.getInstance().GiftDrawCount > 0);
		giftLabel.text = GiftController.getInstance().GiftDrawCount.ToString();
		// The bar fills inversely to progress, so a GiftProgress of 0.25 gives a fill of 0.75.
		giftBar.fillAmount = 1f - GiftController.getInstance().GiftProgress;
	}
	
	
	
}
