/*
 * Fills a mail list and a daily-mission list by reusing existing grid rows or creating them from
 * item prefabs, then asks each grid to reposition. Each list is rebuilt when its controller
 * reports an update. Both are also rebuilt on the first OnEnable after the Mail view is pushed.
 * Tab buttons switch the visible scroll view and refresh the empty-mail indicator.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageViewController : MonoBehaviour {

	public UIScrollView mailScrollView;
	public UIGrid mailGrid;
	public GameObject mailItem;
	public GameObject noMail;

	public UIScrollView dailyMissionScrollView;
	public UIGrid dailyMissionGrid;
	public GameObject dailyMissionItem;

	/// <summary>
	/// Set when Mail is pushed, possibly while this object is still inactive, and consumed in
	/// OnEnable.
	/// </summary>
	bool pendUpdateElements = false;

	void ev_viewAdded(UIViewType obj) {
		if(obj == UIViewType.Mail) {
			pendUpdateElements = true;
		}
	}

	void Awake() {
		MenuController.OnViewAdded += ev_viewAdded;

    	MailController.OnMailListUpdated += setMailElements;
    	DailyMissionController.OnDailyMissioListUpdated += setDailyMissionElements;
    }

    void OnDestroy() {
    	MenuController.OnViewAdded -= ev_viewAdded;
    	
    	MailController.OnMailListUpdated -= setMailElements;
    	DailyMissionController.OnDailyMissioListUpdated -= setDailyMissionElements;
    }

    void OnEnable() {
    	if(pendUpdateElements == true) {
    		setMailElements();
    		setDailyMissionElements();
    		pendUpdateElements = false;
    	}
    }

    public void viewBtnOnClick(MessageViewBtnType btnType) {
    	if(btnType == MessageViewBtnType.DailyMission) {
    		dailyMissionScrollView.gameObject.SetActive(true);
    		mailScrollView.gameObject.SetActive(false);
    	} else if(btnType == MessageViewBtnType.Mail) {
    		dailyMissionScrollView.gameObject.SetActive(false);
    		mailScrollView.gameObject.SetActive(true);
    	}
    	updateNoMessageSprite();
    }

	/// <summary>
	/// Reuses existing children before creating new ones. Example: with 5 children and 3 mails,
	/// rows 0–2 are updated and rows 3–4 are hidden. With 2 children and 4 mails, 2 rows are
	/// created from mailItem.
	/// </summary>
	void setMailElements() {
		List<GameObject> list = new List<GameObject>();
		foreach(Transform t in mailGrid.transform) {
            list.Add(t.gameObject);
        }

		int i = 0;
		for(; i < MailController.getInstance().getMailsCount(); i++) {
			GameObject obj = i < list.Count ? list[i] : Instantiate(mailItem);
			obj.name = "item " + i;

            //setting
            obj.SetActive(true);
            // Re-parents and resets the transform so new instances sit at the grid's origin until
            // the grid repositions them.
            obj.transform.parent = mailGrid.transform;
            obj.transform.localPosition = new Vector3(0,0,0);
            obj.transform.localScale = new Vector3(1,1,1);
            obj.transform.rotation = Quaternion.identity;
            
            MailGrid m_spot = obj.GetComponent<MailGrid>();
			m_spot.updateInfo(i);
		}
		// Surplus mail rows are hidden rather than destroyed, so the next refresh can reuse them.
		for(; i < list.Count; i++) {
			list[i].gameObject.SetActive(false);
		}
		list.Clear();

		mailGrid.repositionNow = true;

		updateNoMessageSprite();
	}

	void setDailyMissionElements() {
		List<GameObject> list = new List<GameObject>();
		foreach(Transform t in dailyMissionGrid.transform) {
            list.Add(t.gameObject);
        }

		int i = 0;
		for(; i < DailyMissionController.getInstance().getDailyMissionCount(); i++) {
			GameObject obj = i < list.Count ? list[i] : Instantiate(dailyMissionItem);
			obj.name = "item " + i;

            //setting
            obj.transform.parent = dailyMissionGrid.transform;
            obj.transform.localPosition = new Vector3(0,0,0);
            obj.transform.localScale = new Vector3(1,1,1);
            obj.transform.rotation = Quaternion.identity;
            
            DailyMissionGrid m_spot = obj.GetComponent<DailyMissionGrid>();
			m_spot.updateInfo(i);
		}
		for(; i < list.Count; i++) {
			// Mission rows are destroyed immediately, so they no longer show up among the grid's
			// children.
			DestroyImmediate(list[i].gameObject);
		}

		dailyMissionGrid.repositionNow = true;
	}

	void updateNoMessageSprite() {
		// Shown only while the mail tab is active and there are no mails.
		noMail.SetActive(mailScrollView.gameObject.activeInHierarchy && MailController.getInstance().getMailsCount() <= 0);
	}
}
