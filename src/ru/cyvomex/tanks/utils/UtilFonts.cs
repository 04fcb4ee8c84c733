/*
 * Loads fonts by name from Resources/Fonts through a static dictionary, so each name is loaded at
 * most once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ru.cyvomex.tanks.utils {
	// Здесь храним используемые шрифты
	// Это позволяет кэшировать их
	// Удобно для создания/удаления шрифтов
	public class UtilFonts {

		/// <summary>
		/// Must stay declared above the font fields: static initializers run in textual order, and
		/// get needs the dictionary to exist already.
		/// </summary>
		static Dictionary<string, Font> cache = new Dictionary<string, Font>();

		public static Font UBUNTU_BOLD = get("Ubuntu-Bold");

		public static Font UBUNTU_REGULAR = get("Ubuntu-Regular");

		public static Font UBUNTU_CONDENSED = get("UbuntuCondensed-Regular");

		private static Font get(string nameFont){

			if(cache.ContainsKey(nameFont)){
				return cache[nameFont];
			}

			Font font = Resources.Load<Font>("Fonts/"+nameFont);
			cache.Add(nameFont, font);
			return font;
		}
	}
}
