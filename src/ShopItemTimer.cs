/*
 * Shows the time left for border item ItemId on this Text as hours and minutes, refreshed every
 * 0.2 s, with a blinking separator; it is cleared when none is left.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.cyvomex.tanks.datahelpers;
using System;

public class ShopItemTimer : MonoBehaviour {

	public string ItemId;

	Text timeText;

	float lastTimerUpdate;

	void Awake()
	{
		timeText = GetComponent<Text>();
	}

	void Update()
	{
		if(Time.time - lastTimerUpdate > 0.2f)
		{
			lastTimerUpdate = Time.time;
			TimeSpan ts = GameData.Instance.BordersEnabledTimeLeft(ItemId);
			
			if(ts.TotalSeconds > 0)
			{
				// Days fold into hours, so 1 day 3 h 7 min reads "27:07"; seconds are dropped, not
				// rounded.
				int d_h		= ts.Hours+ts.Days*24;
				string h 	= d_h 		> 9 ?  		d_h 		.ToString() 			: "0"+d_h 		.ToString();
				float m_d 	= ts.Minutes;
				string m 	= m_d 		> 9	? 			m_d.ToString() 			: "0"+m_d.ToString();
				string d 	= ts.Milliseconds > 500		? " " : ":";
				
				timeText.text = h + d + m;
			}
			else
			{
				timeText.text = "";
			}
		}
	}
}
