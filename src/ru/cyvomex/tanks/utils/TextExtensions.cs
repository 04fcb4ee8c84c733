/*
 * Shortens a single-line Text so it fits the width of its RectTransform, ending it with "..." when
 * it overflows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ru.cyvomex.tanks.utils {
	public static class TextExtensions {
		public static void setEllipsis(this Text text){
			if(text.horizontalOverflow!=HorizontalWrapMode.Overflow){
				Debug.LogError("HorizontalOverflow is not Mode.Overflow");
				return;
			}
			
			string resultText = text.text;
			if (resultText==null || resultText.Length==0) {return;}
			
			RectTransform rt = text.rectTransform;
			float widthTextBox = rt.sizeDelta.x;
			
			// sizeDelta.x equals the box width only with non-stretched anchors, so a negative
			// value is rejected.
			if(widthTextBox<0){
				Debug.LogError("sizeDelta.x<0, not supported anchors");
				return;
			}
			
			if(text.preferredWidth<=widthTextBox){
				return;
			}
			
			// Characters are dropped one at a time until the preferred width fits or one remains,
			// then the last two kept characters become "..."; e.g. "Heavyweight" fitting as
			// "Heavywei" ends as "Heavyw...", and a kept length of two or less gives just "...".
			resultText = resultText.Substring(0, resultText.Length-1);
			text.text=resultText;
			while(text.preferredWidth>widthTextBox && resultText.Length>1){
				resultText = resultText.Substring(0, resultText.Length-1);
				text.text=resultText;
			}
			
			if(resultText.Length>2){
				text.text = resultText.Substring(0, resultText.Length-2)+"...";
			} else {
				text.text="...";
			}
		}
	}
}
