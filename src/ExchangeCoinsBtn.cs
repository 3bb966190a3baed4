/*
 * Button that trades gems for the gold pack at index in PriceController.Gold(). Start shows the
 * pack's gem cost and gold quantity. A click plays a sound and runs a coroutine that stops if
 * unaffordable, waits for Buy, then adds the quantity as gold and saves.
 */
using UnityEngine;
using System.Collections;

public class ExchangeCoinsBtn : MonoBehaviour {
	public int index;
	public UILabel priceLabel;
	public UILabel goldLabel;

	void OnClick(){
		StartCoroutine (ExchangeCoins ());
		AudioController.GetInstance ().PlaySE ("generic"); 
	}

	void Start(){
		PriceSingle goldPrice = PriceController.Gold () [index];
		this.priceLabel.text = goldPrice.gems.ToString();

		this.goldLabel.text = goldPrice.quantity.ToString ();
	}

	IEnumerator ExchangeCoins(){
		// The pack is looked up again at click time, while the labels keep the values read in
		// Start.
		PriceSingle price = PriceController.Gold () [index];

		if (!PriceController.Instance.Buyable (price, true)) {
			yield break;
		}

		yield return StartCoroutine (PriceController.Instance.Buy (price, true));

		UserController.getInstance ().addGold (price.quantity);
		UserController.getInstance ().saveData ();
	}
}
