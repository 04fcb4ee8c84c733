/*
 * Grants 3 of each single tip item once per install. check returns early if any tip balance is
 * already positive or the first-start PlayerPrefs flag is non-empty; otherwise it gives the tips
 * and only then stores the flag.
 */
using UnityEngine;

namespace ru.cyvomex.tanks.utils {
	class FirstStart {
		private static string PLAYER_PREFS_KEY_IS_FIRST_START = "PLAYER_PREFS_KEY_IS_FIRST_START";

		public static void check(){

			// Skipping here leaves the flag unset, so this check runs again on later starts.
			if (ShopInventoryWrapper.GetItemBalance(InGameStore.TIP_ELEMENT_PRODUCT_ID) > 0 || ShopInventoryWrapper.GetItemBalance(InGameStore.TIP_GROUP_PRODUCT_ID) > 0 || ShopInventoryWrapper.GetItemBalance(InGameStore.TIP_COMBINATION_PRODUCT_ID) > 0){
				return ;
			}

			string o_str = PlayerPrefs.GetString(PLAYER_PREFS_KEY_IS_FIRST_START, string.Empty);

			if ((o_str != null) && (o_str.Length > 0)){
				return;
			}

			workInit();

			PlayerPrefs.SetString(PLAYER_PREFS_KEY_IS_FIRST_START, "false");
			PlayerPrefs.Save();
		}

		static void workInit(){
            ShopInventoryWrapper.GiveItem(InGameStore.TIP_ELEMENT_PRODUCT_ID, 3);
            ShopInventoryWrapper.GiveItem(InGameStore.TIP_GROUP_PRODUCT_ID, 3);
            ShopInventoryWrapper.GiveItem(InGameStore.TIP_COMBINATION_PRODUCT_ID, 3);
        }
	}
}
