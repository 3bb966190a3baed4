/*
 * Button for the gem pack at index in PriceController.Gem(). Start shows that pack's usd price
 * with an "RMB￥" prefix, along with its gem quantity. A click stores the index through
 * ValrelioJavaCallCpp and passes the usd amount to ValrelioCppCallJava.pay.
 */
using UnityEngine;

public class AddGemsBtn : MonoBehaviour {
	public int index;
	public UILabel priceLabel;
	public UILabel gemLabel;

	void OnClick(){
		ValrelioJavaCallCpp.GetInstance().setIndex(this.index);

		PriceSingle gemPrice = PriceController.Gem () [index];
		ValrelioCppCallJava.GetInstance().pay(gemPrice.usd);

		AudioController.GetInstance ().PlaySE ("generic"); 
	}

	void Start(){
		PriceSingle gemPrice = PriceController.Gem () [index];
		priceLabel.text = "RMB￥" + gemPrice.usd.ToString ();
		gemLabel.text = gemPrice.quantity.ToString ();
	}

	/// <summary>
	/// Adds the quantity of the pack at index to the user's gems and saves, looking the pack up
	/// again rather than reusing the clicked one.
	/// </summary>
	void AddGems(){
		PriceSingle gemPrice = PriceController.Gem () [index];
		UserController.getInstance ().addGem (gemPrice.quantity);
		UserController.getInstance ().saveData ();
	}
}
