/*
 * Maps each TipType to its UI data: a localized caption and description from LanguageManager, an
 * icon loaded from Resources, and the localized price of the matching tip pack. Only Combination,
 * Element and Groups are handled, and any other value yields null text or a null sprite.
 */
using UnityEngine;
using SmartLocalization;

public static class TipTypeExtension {
	public static string GetCaption(this TipType type) {
		LanguageManager languageManager = LanguageManager.Instance;
		string caption = null;
		if (type == TipType.Combination) {
			caption = languageManager.GetTextValue("Tips.Combination.Caption");
		}else if (type == TipType.Element) {
			caption = languageManager.GetTextValue("Tips.Element.Caption");
		}else if (type == TipType.Groups) {
			caption = languageManager.GetTextValue("Tips.Groups.Caption");
		}
		return caption;
	}

	public static string GetDescription(this TipType type) {
		LanguageManager languageManager = LanguageManager.Instance;
		string desc = null;
		if (type == TipType.Combination) {
			desc = languageManager.GetTextValue("Tips.Combination.Description");
		}else if (type == TipType.Element) {
			desc = languageManager.GetTextValue("Tips.Element.Description");
		}else if (type == TipType.Groups) {
			desc = languageManager.GetTextValue("Tips.Groups.Description");
		}
		return desc;
	}

	public static Sprite GetIcon(this TipType type) {
		Sprite sprite = null;
		if (type == TipType.Combination) {
			// Resources.Load returns null when no Sprite exists at that path under a Resources
			// folder.
			sprite = Resources.Load<Sprite>("Images/shop_icon_combination");
		}else if (type == TipType.Element) {
			sprite = Resources.Load<Sprite>("Images/shop_icon_element");
		}else if (type == TipType.Groups) {
			sprite = Resources.Load<Sprite>("Images/shop_icon_groups");
		}
		return sprite;
	}

	/// <summary>
	/// Prices the pack product for each type, not the single tip item.
	/// </summary>
	public static string GetCost(this TipType type) {
		string productId = string.Empty;
		if (type == TipType.Combination) {
			productId = InGameStore.TIP_COMBINATION_PACK_PRODUCT_ID;
		}else if (type == TipType.Element) {
			productId = InGameStore.TIP_ELEMENT_PACK_PRODUCT_ID;
		}else if (type == TipType.Groups) {
			productId = InGameStore.TIP_GROUP_PACK_PRODUCT_ID;
		}

		PurchasableItem item = Unibiller.GetPurchasableItemById(productId);

		return item.localizedPriceString;
	}
}
