// Stand-in for Unity's assets and Resources: text assets and prefab descriptions from the
// Resources folder beside the build; art is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public float mipMapBias;
	}

	public class Texture2D : Texture
	{
		public Texture2D (int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// Size from a PNG header (named after its file, for the screen output); bytes that are no
		// image give Unity's 8x8 error texture.
		internal static Texture2D FromBytes (byte[] data, string name)
		{
			if (data != null && data.Length > 24 && data [1] == 'P' && data [2] == 'N' && data [3] == 'G') {
				Texture2D png = new Texture2D (ReadInt (data, 16), ReadInt (data, 20));
				png.name = name;
				return png;
			}
			Texture2D error = new Texture2D (8, 8);
			error.wrapMode = TextureWrapMode.Clamp;
			return error;
		}

		private static int ReadInt (byte[] d, int at)
		{
			return (d [at] << 24) | (d [at + 1] << 16) | (d [at + 2] << 8) | d [at + 3];
		}

		// A real PNG of this size (blank white pixels).
		public byte[] EncodeToPNG ()
		{
			MemoryStream raw = new MemoryStream ();
			using (ZLibStream z = new ZLibStream (raw, CompressionLevel.Fastest, true)) {
				byte[] row = new byte[1 + width * 4];
				for (int i = 1; i < row.Length; i++) {
					row [i] = 255;
				}
				for (int y = 0; y < height; y++) {
					z.Write (row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream ();
			png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			WriteChunk (png, "IHDR", new byte[] {
				(byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width,
				(byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0
			});
			WriteChunk (png, "IDAT", raw.ToArray ());
			WriteChunk (png, "IEND", new byte[0]);
			return png.ToArray ();
		}

		private static void WriteChunk (Stream s, string type, byte[] data)
		{
			byte[] head = new byte[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length,
				(byte)type [0], (byte)type [1], (byte)type [2], (byte)type [3] };
			s.Write (head, 0, 8);
			s.Write (data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= i < 8 ? head [i] : data [i - 8];
				for (int k = 0; k < 8; k++) {
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			crc ^= 0xFFFFFFFF;
			s.Write (new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Bounds bounds { get; private set; }

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite ();
			s.name = texture.name;
			s.texture = texture;
			s.rect = rect;
			s.bounds = new Bounds (Vector3.zero, new Vector3 (rect.width / 100f, rect.height / 100f, 0.2f));
			return s;
		}

		// A blank placeholder: 256x256 pixels at 100 pixels a unit.
		internal static Sprite Blank (string name)
		{
			Texture2D tex = new Texture2D (256, 256);
			tex.name = name;
			Sprite s = Create (tex, new Rect (0, 0, 256, 256), new Vector2 (0.5f, 0.5f));
			s.name = name;
			return s;
		}
	}

	public class AudioClip : Object
	{
		public float length {
			get { return 1f; }
		}
	}

	public class Font : Object
	{
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	// A bundle is a text file listing the names of the assets it holds (all blank sprites here).
	public class AssetBundle : Object
	{
		internal HashSet<string> names = new HashSet<string> ();

		internal static AssetBundle FromText (string text)
		{
			AssetBundle b = new AssetBundle ();
			foreach (string line in text.Split ('\n')) {
				if (line.Trim ().Length > 0) {
					b.names.Add (line.Trim ());
				}
			}
			return b;
		}

		public Object Load (string name, Type type)
		{
			return names.Contains (name) && !m_Destroyed ? Sprite.Blank (name) : null;
		}

		public AssetBundleRequest LoadAsync (string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest ();
			r.asset = Load (name, type);
			return r;
		}

		public void Unload (bool unloadAllLoadedObjects)
		{
			m_Destroyed = true;
		}
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object> ();

		internal static string Root {
			get { return Path.Combine (AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load (string path)
		{
			return Load (path, null);
		}

		public static T Load<T> (string path) where T : Object
		{
			return Load (path, typeof(T)) as T;
		}

		public static Object Load (string path, Type type)
		{
			Object found;
			if (loaded.TryGetValue (path + "|" + (type == null ? "" : type.Name), out found)) {
				return found;
			}
			found = Find (path, type);
			if (found != null) {
				loaded [path + "|" + (type == null ? "" : type.Name)] = found;
				loaded [path + "|" + found.GetType ().Name] = found;
			}
			return found;
		}

		private static Object Find (string path, Type type)
		{
			if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip) || type == typeof(Font)) {
				string name = path.Substring (path.LastIndexOf ('/') + 1);
				Object blank = type == typeof(Sprite) ? Sprite.Blank (name)
					: type == typeof(Texture2D) ? new Texture2D (256, 256)
					: type == typeof(AudioClip) ? (Object)new AudioClip () : new Font ();
				blank.name = name;
				return blank;
			}
			foreach (string ext in new string[] { ".json", ".txt", ".xml", ".bytes" }) {
				string file = Path.Combine (Root, path + ext);
				if (!File.Exists (file)) {
					continue;
				}
				string text = File.ReadAllText (file);
				bool wantsPrefab = type == typeof(GameObject) || (type == null && ext == ".json" && PrefabLoader.IsPrefab (text));
				if (wantsPrefab) {
					return PrefabLoader.Build (text);
				}
				if (type == null || type == typeof(TextAsset) || type == typeof(Object)) {
					TextAsset asset = new TextAsset ();
					asset.name = Path.GetFileName (path);
					asset.text = text;
					return asset;
				}
			}
			return null;
		}

		public static ResourceRequest LoadAsync (string path)
		{
			return LoadAsync (path, null);
		}

		public static ResourceRequest LoadAsync<T> (string path) where T : Object
		{
			return LoadAsync (path, typeof(T));
		}

		public static ResourceRequest LoadAsync (string path, Type type)
		{
			ResourceRequest r = new ResourceRequest ();
			r.asset = Load (path, type);
			return r;
		}

		// A sprite sheet is a text file listing its sprite names, one a line.
		public static T[] LoadAll<T> (string path) where T : Object
		{
			List<T> list = new List<T> ();
			TextAsset sheet = Load<TextAsset> (path);
			if (sheet != null) {
				foreach (string line in sheet.text.Split ('\n')) {
					if (line.Trim ().Length > 0) {
						list.Add (Load<T> (path + "/" + line.Trim ()));
					}
				}
			}
			return list.ToArray ();
		}

		public static AsyncOperation UnloadUnusedAssets ()
		{
			AsyncOperation done = new AsyncOperation ();
			done.readyFrame = Time.frameCount;
			return done;
		}
	}
}
