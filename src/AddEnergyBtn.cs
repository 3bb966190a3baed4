/*
 * Button that trades gems for energy. Start shows the gem cost of a fixed price. A click plays a
 * sound and runs a coroutine that stops if the price is not buyable, waits for the purchase, then
 * adds 5 Life and saves.
 */
using UnityEngine;
using System.Collections;

public class AddEnergyBtn : MonoBehaviour {
	public UILabel priceLabel;

	void OnClick()
	{
		StartCoroutine (ExchangeEnergy ());
		AudioController.GetInstance ().PlaySE ("generic"); 
	}

	void Start(){
		// The same PriceSingle(0, 20) is built again in ExchangeEnergy, so the label and the
		// charge only agree while both stay identical.
		PriceSingle price = new PriceSingle (0, 20);
		this.priceLabel.text = price.gems.ToString();
	}

	IEnumerator ExchangeEnergy(){
		PriceSingle price = new PriceSingle (0, 20);

		if (!PriceController.Instance.Buyable (price, true)) {
			yield break;
		}

		yield return StartCoroutine (PriceController.Instance.Buy (price, true));

		UserController.getInstance ().Life += 5;
		UserController.getInstance ().saveData ();
	}
}
