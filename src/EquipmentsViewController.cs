/*
 * Builds the equipment list once in Awake, with one entry per attribute. The template object
 * becomes entry 0 and clones fill the rest. Each entry is numbered, parented to the grid, anchored
 * to the scroll view's width and then laid out by the grid.
 */
using UnityEngine;

public class EquipmentsViewController : MonoBehaviour {
	
	public UIGrid grid;
	public GameObject item;
	public UIScrollView scrollView;
	
	void Awake ()
	{
		populate();
	}
	
	void populate()
	{
		for(int i=0;i<AttributeController.getInstance().getAttributeCount();i++)
		{
			// Reusing the template as entry 0 avoids a leftover unnumbered copy; with zero
			// attributes the template stays untouched.
			GameObject go = (i==0)? item : GameObject.Instantiate(item);
			go.name = "" + i;
			go.transform.parent = grid.transform;
			go.transform.localPosition = new Vector3(0f,0f,0f);
			go.transform.localScale = new Vector3(1f,1f,1f);
			go.transform.rotation = Quaternion.identity;
			
			EquipmentItemViewController vc = go.GetComponent<EquipmentItemViewController>();
			vc.num = i;
			vc.bgSpr.leftAnchor.target = scrollView.transform;
			vc.bgSpr.rightAnchor.target = scrollView.transform;
			
		}
		// Asks UIGrid to arrange the new children on its next update.
		grid.repositionNow = true;
	}
	
}
