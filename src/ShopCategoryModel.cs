/*
 * Names a shop category and the items listed under it.
 */
using UnityEngine;

public class ShopCategoryModel {
    public string Name;
    public ShopItemModel[] Items;

    public ShopCategoryModel(string name, params ShopItemModel[] items) {
        this.Name = name;
        this.Items = items;
    }
}
