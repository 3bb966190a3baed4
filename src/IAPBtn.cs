/*
 * Holds only inspector fields, a pack index and two labels, with no behaviour of its own.
 */
using UnityEngine;

public class IAPBtn : MonoBehaviour {

	public int index;
	public UILabel priceLabel;
	public UILabel gemLabel;


}
