/*
 * Shows the three draw prices when the Draw_equ or Equipments view is added or opened: normal in
 * gold, premium in gold, and premium in gems.
 */
using UnityEngine;

public class DrawEquipmentsViewController : MonoBehaviour {
	
	public MenuBtn nrmBtn;
	public MenuBtn preBtn;
	public MenuBtn preBtn_gem;
	
	public UILabel nrmPrice;
	public UILabel prePrice;
	public UILabel prePrice_gem;
	
	private void ev_viewAddedOrOpened(UIViewType type)
	{
		if(type == UIViewType.Draw_equ
			|| type == UIViewType.Equipments)
		{
			setElements();
		}
	}
	
	/// <summary>
	/// Refreshes prices after a draw; the int argument is ignored.
	/// </summary>
	private void ev_drawnEqu(int i)
	{
		setElements ();
	}
	
	void Awake()
	{
		MenuController.OnViewAdded += ev_viewAddedOrOpened;
		MenuController.OnViewOpened += ev_viewAddedOrOpened;
	}
	
	void OnDestroy()
	{
		MenuController.OnViewAdded -= ev_viewAddedOrOpened;
		MenuController.OnViewOpened -= ev_viewAddedOrOpened;
	}
	
	void setElements()
	{
		nrmPrice.text = ""+PriceController.NormalDraw().gold;
		prePrice.text = ""+PriceController.PremiumDraw_coin().gold;
		prePrice_gem.text = ""+PriceController.PremiumDraw_gem().gems;
	}
}
