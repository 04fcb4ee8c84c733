/*
 * On Start, writes the Unibill item's localized price into the child Text and makes a click buy
 * ProductId through ShopInventoryWrapper.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButtonCostUpdater : MonoBehaviour {
	public string ProductId;
	
	// Use this for initialization
	void Start () {
		
		PurchasableItem pi = Unibiller.GetPurchasableItemById(ProductId);
		Debug.Log("pi: " + pi);
		
		Text text = transform.FindChild("Text").GetComponent<Text>();
		text.text = pi.localizedPriceString;
		
		Button button = GetComponent<Button>();
		button.onClick.AddListener(
			()=>{
				ShopInventoryWrapper.BuyItem(ProductId);
			});
	}
}
