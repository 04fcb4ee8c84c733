/*
 * Keeps a sprite cache that lives across scenes: sprites loaded by path from the current asset
 * bundle, and sprite sheets loaded from Resources and indexed by sprite name. Awake sets Instance
 * and keeps the object across scene loads. SetAssetBundle swaps the bundle by clearing the path
 * cache and unloading the previous bundle with its loaded assets. The load and get methods then
 * read from whichever bundle is set.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ImagesController : MonoBehaviour
{
		public static ImagesController Instance { get; private set; }
	
		private AssetBundle bundle;
		public Dictionary<string, Sprite> images;
		public Dictionary<string, Dictionary<string, Sprite>> spritesheets;
	
		public void SetAssetBundle (AssetBundle bundle=null)
		{
				// Cached sprites came from the old bundle, which Unload(true) destroys, so they
				// are dropped first.
				images.Clear ();
				
				if (this.bundle != null) {
						this.bundle.Unload (true);
				}
				this.bundle = bundle;
		}
	
		public IEnumerator LoadAsyncImagesFromBundle (List<string> images)
		{

				foreach (string path in images) {
						// The async loader skips any path already present, even if its stored
						// sprite is null; the sync loader below retries such null entries.
						if (this.images.ContainsKey (path)) {
								continue;
						}
						AssetBundleRequest resourceRequest = bundle.LoadAsync (path, typeof(Sprite));
					
						yield return resourceRequest;
							
						this.images [path] = resourceRequest.asset as Sprite; 
						
					
				}
		}
	
		public void LoadSyncImagesFromBundle (List<string> images)
		{
				foreach (string path in images) {
					
						if (this.images.ContainsKey (path) && this.images [path] != null) {
								continue;
						}
					
						UnityEngine.Object resource = bundle.Load (path, typeof(Sprite));
												
						this.images [path] = resource as Sprite; 
						
						Debug.Log ("[SYNC] loading image: " + path + ", res=" + this.images [path]);
				}	
		}
	
		void Awake ()
		{
				DontDestroyOnLoad (this);
				Instance = this;
				images = new Dictionary<string, Sprite> ();
				spritesheets = new Dictionary<string, Dictionary<string, Sprite>> ();
		}
	
		public Sprite GetSpriteFromSheet (string sheetName, string spriteName)
		{
				if (!spritesheets.ContainsKey (sheetName)) {
						Sprite[] sprites = Resources.LoadAll<Sprite> ("Images/" + sheetName);
						spritesheets [sheetName] = new Dictionary<string, Sprite> ();
						foreach (Sprite sprite in sprites) {
								spritesheets [sheetName] [sprite.name] = sprite;
						}
				}
				return spritesheets [sheetName] [spriteName];
		}
	
		public Sprite GetSpriteByName (string spriteName)
		{
			
				if (!images.ContainsKey (spriteName)) {
						LoadSyncImagesFromBundle (new List<string> (){ spriteName });
				
				}
				return images [spriteName];
		}
}
