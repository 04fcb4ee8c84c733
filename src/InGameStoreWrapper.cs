/*
 * Defines the shop catalogue as static ShopItemModel instances keyed by InGameStore ids, groups
 * the packs and borders into two categories, and maps a product id back to its model. The
 * instances are static and shared, so market fields later set on one are visible to every caller.
 */
using UnityEngine.Cloud.Analytics;
using SmartLocalization;

public class InGameStoreWrapper {
    public static ShopItemModel TIP_ELEMENT = new ShopItemModel("Open Element", "Show closed element", InGameStore.TIP_ELEMENT_PRODUCT_ID, "0.99");	
    public static ShopItemModel TIP_COMBINATION = new ShopItemModel("Show Reaction", "Show available reaction", InGameStore.TIP_COMBINATION_PRODUCT_ID, "0.99");
	public static ShopItemModel TIP_GROUP = new ShopItemModel("Show Groups", "Show Groups", InGameStore.TIP_GROUP_PRODUCT_ID, "0.99");
    public static ShopItemModel BORDER_NOREACTION = new ShopItemModel("Border No Reactions", "Enable Border No Reactions", InGameStore.BORDER_NOREACTION_PRODUCT_ID, "0.99");
    public static ShopItemModel BORDER_LASTELEMENT = new ShopItemModel("Border Last Element", "Enable Border Last Element", InGameStore.BORDER_LASTELEMENT_PRODUCT_ID, "0.99");
    public static ShopItemModel BORDER_DUPLICATE = new ShopItemModel("Border Hide Duplicates", "Enable Border Hide Duplicates", InGameStore.BORDER_DUPLICATE_PRODUCT_ID, "0.99");

	/// <summary>
	/// For the packs, the description argument is a dotted key-style string, not a display sentence
	/// as with the items above.
	/// </summary>
	public static ShopItemModel TIP_ELEMENT_PACK = new ShopItemModel("Elements tips pack", "pack.elements.description", InGameStore.TIP_ELEMENT_PACK_PRODUCT_ID, "0.99");
	public static ShopItemModel TIP_COMBINATION_PACK = new ShopItemModel("Combination tips pack", "pack.combinations.description", InGameStore.TIP_COMBINATION_PACK_PRODUCT_ID, "2.99");
	public static ShopItemModel TIP_GROUP_PACK = new ShopItemModel("Group tips pack", "pack.groups.description", InGameStore.TIP_GROUP_PACK_PRODUCT_ID, "1.99");

	public static ShopCategoryModel TIPS_CATEGORY = new ShopCategoryModel("Category Tips", new ShopItemModel[] {TIP_ELEMENT_PACK, TIP_GROUP_PACK, TIP_COMBINATION_PACK});    
	public static ShopCategoryModel BORDERS_CATEGORY = new ShopCategoryModel("Category Borders", new ShopItemModel[] {BORDER_NOREACTION, BORDER_DUPLICATE, BORDER_LASTELEMENT});    

	/// <summary>
	/// A new array is built on each call. The three single tip items appear here but in no
	/// category, so they can be found by id but are not listed by GetCategories.
	/// </summary>
	public static ShopItemModel[] GetGoods() {
        return new ShopItemModel[] { TIP_ELEMENT, TIP_COMBINATION, TIP_GROUP,
			TIP_ELEMENT_PACK, TIP_COMBINATION_PACK, TIP_GROUP_PACK,
			BORDER_NOREACTION, BORDER_LASTELEMENT, BORDER_DUPLICATE };
    }

    public static ShopCategoryModel[] GetCategories() {
        return new ShopCategoryModel[] { TIPS_CATEGORY, BORDERS_CATEGORY };
    }

    /// <summary>
    /// Linear search over GetGoods using ordinal string equality. An unknown id returns null, which
    /// callers must handle.
    /// </summary>
    public static ShopItemModel GetItemByItemId(string id) {
        foreach (ShopItemModel shopItem in GetGoods()) {
            if (shopItem.ItemId == id) {
                return shopItem;
            }
        }
        return null;
    }   
}
