/*
 * Hides the optional offer panel whenever the Gem view is added; reopening the view leaves it as
 * it is.
 */
using UnityEngine;

public class GemsViewController : MonoBehaviour {
	
	public GameObject offerPanel;
	
	void ev_addView(UIViewType type)
	{
		if(type == UIViewType.Gem
			&& offerPanel != null)
		{
			offerPanel.SetActive(false);
		}
	}
	
	void Awake ()
	{
		MenuController.OnViewAdded += ev_addView;
	}
	
	void OnDestroy()
	{
		MenuController.OnViewAdded -= ev_addView;
	}
}
