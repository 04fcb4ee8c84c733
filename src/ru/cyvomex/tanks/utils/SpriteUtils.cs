/*
 * Returns the first sprite whose name matches exactly, or null when none does.
 */
using UnityEngine;

namespace ru.cyvomex.tanks.utils
{
	public class SpriteUtils
	{
		public static Sprite find(Sprite[] sprites, string findName)
		{
			foreach(Sprite sprite in sprites)
			{
				if(sprite.name.Equals(findName))
				{
					return sprite;
				}
			}

			return null;
		}
	}
}
