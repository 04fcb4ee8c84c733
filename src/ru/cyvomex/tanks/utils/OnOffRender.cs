/*
 * Recursively enables or disables the MaskableGraphic on a RectTransform and on every descendant,
 * leaving GameObjects themselves active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ru.cyvomex.tanks.utils
{
	public class OnOffRender
	{
		public static void setVisible(RectTransform parent, bool isVisible)
		{
			MaskableGraphic render = parent.GetComponent<MaskableGraphic>();

			if (render != null && isVisible != render.enabled) {
				render.enabled = isVisible;
			}

			foreach (RectTransform child in parent)
			{
				setVisible(child, isVisible);
			}
		}
	}
}
