using System.Xml;
using System.Collections.Generic;

internal class PromoParse {
	
	/// <summary>
	/// Only banner elements directly under a top-level result element are read; any missing
	/// attribute or non-numeric number throws.
	/// </summary>
	public static List<BannerModel> ParseDocument(string docXML) {
		
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(docXML);
		List<BannerModel> l_banners = new List<BannerModel>();
		
		foreach(XmlNode retorno_node in doc.ChildNodes) {
			if(retorno_node.Name == "result") {
				foreach(XmlNode room_node in retorno_node.ChildNodes) {
					if(room_node.Name == "banner") {
						
						// Parse Params
						string img_url = room_node.Attributes["image"].Value;
						string url_market = room_node.Attributes["url"].Value;
						string id = room_node.Attributes["id"].Value;
						int  priority  = int.Parse(room_node.Attributes["priority"].Value);
						string str_params = room_node.Attributes["params"].Value;
						
						// The params attribute holds three comma-separated integers, for example
						// "1,5,2" gives enabled 1, impressions 5 and promo count 2; fewer than
						// three parts throws.
						string[] l_params = str_params.Split(new char[]{','});
						
						int  enabled = int.Parse(l_params[0]);
						int  count_impressions = int.Parse(l_params[1]);
						int  count_promo = int.Parse(l_params[2]);
						string text = room_node.Attributes["text"].Value;
						BannerModel model = new BannerModel(img_url , url_market, id, text , priority, enabled, count_impressions, count_promo);
						l_banners.Add(model);
					}
				}
			}
		}

		return l_banners;
	}

};
