/*
 * Collects the store product id strings for single tips, tip packs and border unlocks, which the
 * shop models, inventory balances and first-start grants share.
 */
using UnityEngine;

public class InGameStore {
	public const int BORDERS_ENABLED_ON = 43200;	

	/// <summary>
	/// The three single-tip ids also act as PlayerPrefs keys for the player's tip balances.
	/// </summary>
	public const string TIP_ELEMENT_PRODUCT_ID = "tip.element.item";
	public const string TIP_COMBINATION_PRODUCT_ID = "tip.combination.item";
	public const string TIP_GROUP_PRODUCT_ID = "tip.group.item";
	
	public const string BORDER_NOREACTION_PRODUCT_ID = "dthd.border.noreactionnew";
	public const string BORDER_LASTELEMENT_PRODUCT_ID = "dthd.border.lastelementnew";
	public const string BORDER_DUPLICATE_PRODUCT_ID = "dthd.border.duplicatenew";

	public const string TIP_ELEMENT_PACK_PRODUCT_ID = "dthd.tip.elements.pack";
	public const string TIP_COMBINATION_PACK_PRODUCT_ID = "dthd.tip.combination.pack";
	public const string TIP_GROUP_PACK_PRODUCT_ID = "dthd.tip.group.pack";

	public int GetVersion(){
		return 1;
	}
}
