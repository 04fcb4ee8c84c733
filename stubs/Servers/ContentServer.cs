// Stand-in for the content servers (content.example: nation bundles, promo banner list and images;
// static.cdn.example: share pictures): files from a folder, 404 for a missing one.
using System;
using System.IO;
using UnityEngine;

namespace Servers
{
	public class ContentServer : OnlineServer
	{
		public readonly string Root;

		public ContentServer (string root)
		{
			Root = root;
		}

		protected override StandInResponse Answer (StandInRequest request)
		{
			string path = Uri.UnescapeDataString (request.Path).TrimStart ('/');
			string file = Path.Combine (Root, path);
			if (!path.Contains ("..") && !File.Exists (file) && request.Host == "static.cdn.example" && path.EndsWith (".png")) {
				// Share pictures are art: a missing one is a blank placeholder, as all art here.
				return new StandInResponse (200, new Texture2D (128, 128).EncodeToPNG ());
			}
			if (path.Contains ("..") || !File.Exists (file)) {
				Debug.Log ("[Content] 404 " + request.Url);
				return new StandInResponse (404, "Not Found");
			}
			return new StandInResponse (200, File.ReadAllBytes (file));
		}
	}
}
