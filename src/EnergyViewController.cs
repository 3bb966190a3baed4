/*
 * Shows up to five energy hearts and the extra-energy count when the Energy view is added.
 */
using UnityEngine;

public class EnergyViewController : MonoBehaviour {
	
	public UISprite[] energySpr;
	public UILabel energyLabel;
	
	void Awake ()
	{
		MenuController.OnViewAdded += ev_viewAdded;
	}
	
	void OnDestroy ()
	{
		MenuController.OnViewAdded -= ev_viewAdded;
	}
	
	void ev_viewAdded (UIViewType type)
	{
		if(type == UIViewType.Energy)
		{
			setElements();
		}
	}
	
	void setElements()
			{
		var energy = UserController.getInstance().Life;
		// Bounded by both five and the array length, so a shorter sprite array is safe to assign.
		for (var i = 0; i < 5 && i < energySpr.Length; i++) {
			energySpr[i].enabled = i + 1 <= energy;
		}
		SetEnergyLabel();
	}
	
	void SetEnergyLabel()
	{
		if ( energyLabel != null )
		{
			// While regenerating below five, the label is blank; otherwise it shows life above
			// five, e.g. Life 7 gives 2 and Life 5 gives 0.
			if ( UserController.getInstance().Life < 5 && UserController.getInstance().LifeRegenTime != 0 )
			{
				energyLabel.text = string.Empty;
			}
			else
			{
				energyLabel.text = Mathf.Clamp(UserController.getInstance().Life - 5, 0, UserController.getInstance().Life - 5).ToString();
			}
		}
	}
	
}
