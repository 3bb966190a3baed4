/*
 * Holds only inspector fields, a package ID string and two labels, with no behaviour of its own.
 */
using UnityEngine;

public class IAPPromotionBtn : MonoBehaviour {

	public string packageID;
	public UILabel priceLabel;
	public UILabel gemLabel;


}
