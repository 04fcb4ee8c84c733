/*
 * Turns a promo XML string into a list of BannerModel. It reads only "banner" elements directly
 * under a top-level "result" element. A missing attribute or a non-numeric field throws, so one
 * bad banner stops the whole parse.
 */
using System.Xml;
using System.Collections.Generic;

internal class PromoParse {
	
	public static List<BannerModel> ParseDocument(string docXML) {
		
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(docXML);
		List<BannerModel> l_banners = new List<BannerModel>();
		
		foreach(XmlNode result_node in doc.ChildNodes) {
			if(result_node.Name == "result") {
				foreach(XmlNode banner_node in result_node.ChildNodes) {
					if(banner_node.Name == "banner") {
						
						// Parse Params
						string img_url = banner_node.Attributes["image"].Value;
						string url_market = banner_node.Attributes["url"].Value;
						string id = banner_node.Attributes["id"].Value;
						int  priority  = int.Parse(banner_node.Attributes["priority"].Value);
						string str_params = banner_node.Attributes["params"].Value;
						
						// Example: params "1,3,5" gives enabled 1, count_impressions 3 and
						// count_promo 5. Fields after the third are ignored.
						string[] l_params = str_params.Split(new char[]{','});
						
						int  enabled = int.Parse(l_params[0]);
						int  count_impressions = int.Parse(l_params[1]);
						int  count_promo = int.Parse(l_params[2]);
						string text = banner_node.Attributes["text"].Value;
						BannerModel model = new BannerModel(img_url , url_market, id, text , priority, enabled, count_impressions, count_promo);
						l_banners.Add(model);
					}
				}
			}
		}

		return l_banners;
	}

};
