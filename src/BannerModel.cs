/*
 * Holds one promo banner's data: image and store URLs, ID, description, priority and three
 * intervals, plus per-quality flags that record which texture sizes are loaded. The image URL
 * fixes the banner name and, with a quality suffix, both the texture names and the download URLs.
 * Banners sort by ascending priority.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BannerModel : IComparable<BannerModel> {

	public string name;
	
	public const string MODE_NONE = ".png";
	public const string MODE_1x = "@1x.png";
	public const string MODE_2x = "@2x.png";


	private string urlImage;
	private string bannerURL;

	private string bannerId;

	private int priority;
	private int intervalN;
	private int intervalM;
	private int intervalZ;
	private string description;

	private PromoStoreSource source;

    /// <summary>
    /// Seeded in the constructor with every BannerPromoTextures value set to false, so IsReady
    /// never meets a missing key; Ready flips one entry to true.
    /// </summary>
    public Dictionary<BannerPromoTextures,bool> p_ready_textures;

	public BannerModel(string urlImage, string bannerURL, string bannerId, string description, int priority,int intervalN,int intervalM,int intervalZ){
		// Backslashes become forward slashes before the name or any URL is derived from it.
		this.urlImage = CorrectNameImage(urlImage);
		this.bannerURL = bannerURL; 
		this.bannerId = bannerId;
		this.description = description;

		this.priority = priority;
		this.intervalN = intervalN;
		this.intervalM = intervalM;
		this.intervalZ = intervalZ;

        IEnumerable<BannerPromoTextures> list = EnumUtil.GetValues<BannerPromoTextures>();
        p_ready_textures = new Dictionary<BannerPromoTextures,bool>(list.Count());
        foreach (BannerPromoTextures textureType in list)
        {
            p_ready_textures[textureType] = false;
        }

		PrepareNameBanner();

	}

	private void PrepareNameBanner(){
		string url = GetURLImage();
		// For example "promo\spring.png" is stored as "promo/spring.png" and gives the name
		// "spring".
		name = Path.GetFileNameWithoutExtension(url);
	}

	public string GetTextureName(BannerPromoTextures quality){
		string name = GetName();
		switch(quality){
			case BannerPromoTextures.Small:
					name += MODE_NONE;
				break;
			case BannerPromoTextures.Medium:
					name += MODE_1x;
				break;
			case BannerPromoTextures.High:
					name += MODE_2x;
				break;
		}
		return name;
	}

	public void SetSource(PromoStoreSource source){
		this.source = source;
	}

	public PromoStoreSource GetSource(){
		return source;
	}

	public void Ready(BannerPromoTextures type){
        p_ready_textures[type] = true;
	}

	public bool IsReady(BannerPromoTextures type){
		return p_ready_textures[type];
	}

	public string GetName(){
		return name;
	}

	private string CorrectNameImage(string name){
		return name.Replace('\\', '/');
	}

	public string GetBannerID(){
		return bannerId;
	}

	public string GetURLImage(){
		return urlImage;
	}

	public string GetURLImageForDownload(BannerPromoTextures quality){
		string url = urlImage.Remove(urlImage.Length -4);
		switch(quality){
			case BannerPromoTextures.Small:
					url += MODE_NONE;
				break;
			case BannerPromoTextures.Medium:
					url += MODE_1x;
				break;
			case BannerPromoTextures.High:
					url += MODE_2x;
				break;
			default:
				url += MODE_NONE;
				break;
		}
		return url;
	}
	
	public string GetWWW(){
		return bannerURL;
	}

	public string GetURLStore(){
		return bannerURL;
	}

	public string GetID(){
		return bannerId;
	}

	public int GetPriority(){
		return priority;
	}

	public string GetDescription(){
		return description;
	}

	public int GetIntervalN(){
		return intervalN;
	}
	public int GetIntervalM(){
		return intervalM;
	}
	public int GetIntervalZ(){
		return intervalZ;
	}

	public int CompareTo(BannerModel obj){
		// Lower priority values sort first.
		return GetPriority().CompareTo(obj.GetPriority());
	}
}
