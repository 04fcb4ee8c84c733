/*
 * Shows one shop item. Assigning Item fills the caption and description through the localization
 * manager, the price from the item's market cost and an icon chosen by item id. Awake caches the
 * child objects that updateGood reads, so Item must be set only after Awake. For border items,
 * Update refreshes the Time label every 0.2 seconds with the time left.
 */
using UnityEngine.UI;
using UnityEngine;
using SmartLocalization;
using ru.cyvomex.tanks.datahelpers;


using System;
using UnibillMiniJSON;

public class ShopItemController : MonoBehaviour {
	
	GameObject caption;
	GameObject image;
	GameObject description;
	GameObject price;
	GameObject bottomLine;
	
	
	Text captionText;
	Text timeText;
	
	ShopItemModel item;
	
	public ShopItemModel Item {
		get {
			return this.item;
		}
		set {
			item = value;
			updateGood();
		}
	}
	
	private string getCaption() {
		LanguageManager lm = LanguageManager.Instance;
		return lm.GetTextValue(item.Name);
	}
	
	private string getDescription() {
		LanguageManager lm = LanguageManager.Instance;
		return lm.GetTextValue(item.Description);
	}
	
	private Sprite getSprite() {
		string id = "";
		switch (item.ItemId) {
		case "dthd.tip.combination.pack":
			id = "shop_icon_combination";
			break;
		case "dthd.tip.elements.pack":
			id = "shop_icon_element";
			break;
		case "dthd.tip.group.pack":
			id = "shop_icon_groups";
			break;
		case "dthd.border.duplicatenew":
			id = "shop_icon_duplicates";
			break;
		case "dthd.border.lastelementnew":
			id = "shop_icon_lastelement";
			break;
		case "dthd.border.noreactionnew":
			id = "shop_icon_noreaction";
			break;
		}
		
		// The icon is loaded from Resources under Images by the name chosen above.
		return Resources.Load<Sprite>("Images/" + id);
	}
	
	void updateGood() {
		captionText.text = getCaption();
		description.GetComponent<Text>().text = getDescription();
		
		price.GetComponent<Text>().text = item.GetMarketCost();
		Image im = image.GetComponent<Image>();
		im.sprite = getSprite();
	}
	
	void Awake()
	{
		caption = transform.FindChild("Caption").gameObject;
		image = transform.FindChild("Image").gameObject;
		description = transform.FindChild("Description").gameObject;
		bottomLine = transform.FindChild("Line").gameObject;
		price = transform.FindChild("Button/Text").gameObject;
		
		captionText = caption.GetComponent<Text>();
		timeText = transform.FindChild("Time").GetComponent<Text>();
	}
	
	/// <summary>
	/// Time.time of the last refresh; it starts at 0, so the first refresh waits until game time
	/// passes 0.2 s.
	/// </summary>
	float lastTimerUpdate;
	
	void Start () {
		
	}
	
	public void ButtonBuy()
	{
		ShopInventoryWrapper.BuyItem(item.ItemId);
	}
	
	void Update()
	{
		// Only ids containing "border." get a countdown; other items leave the Time label
		// untouched.
		if (item != null && item.ItemId.Contains("border.")) {
			if(Time.time - lastTimerUpdate > 0.2f)
			{
				lastTimerUpdate = Time.time;
				
				TimeSpan ts = GameData.Instance.BordersEnabledTimeLeft(item.ItemId);
				
				if(ts.TotalSeconds > 0)
				{
					// Minutes are rounded up, so 1h 05m 30s reads "01:06" and 1h 59m 30s "02:00"; hours
					// ignore days.
					TimeSpan up	= TimeSpan.FromMinutes((int)ts.TotalMinutes+1);
					string h 	= up.Hours > 9 ?  		up.Hours.ToString() 			: "0"+up.Hours.ToString();
					float m_d 	= up.Minutes;
					string m 	= m_d > 9	? 			m_d.ToString() 			: "0"+m_d.ToString();
					// A space in the second half of each second and a colon in the first make the
					// separator blink once per second.
					string d 	= ts.Milliseconds > 500		? " " : ":";

					timeText.text = h + d + m;
				}
				else
				{
					// No time left clears the label.
					timeText.text = "";
				}
			}
		}
	}
	
	public void HideBottomLine()
	{
		bottomLine.SetActive(false);
	}
}
