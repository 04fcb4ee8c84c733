/*
 * Builds share posts for game elements and achievements and publishes them to Facebook, VK and
 * Twitter. Each public share method assembles a caption and description, looking achievement texts
 * up in LanguageManager, and a picture URL under CDN_PATH with a per-network subfolder (fb, vk or
 * tw), then hands them to a private per-network publisher. Each publisher first checks whether the
 * user is logged in; if not, it runs the login or auth flow and continues the post from its
 * callback. Completed Facebook and VK posts are reported to MATHelpers.Share, with the kind chosen
 * by whether the picture URL contains "achievements".
 */
using System;
using System.Collections.Generic;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.achievement;
using ru.cyvomex.tanks.datahelpers;
using SmartLocalization;
using UnityEngine;

// Helper for publishing elements / achievements to social networks
public class SocialHelpers
{
    private static readonly string CDN_PATH = "http://static.cdn.example/ta/dt";

    private static void facebookPublish(string link, string linkName, string caption, string description, string picture)
    {
        // Without an initialized SDK nothing is posted and no login is attempted; the call only
        // logs and returns.
        if (!FB.IsInitialized)
        {
            Debug.Log("Facebook not initialized!");
            return;
        }

        // Runs after FB.Feed completes; the reported kind comes from the picture URL, e.g.
        // .../achievements/fb/achievement.7.png gives "Achievement" and .../elements/fb/x.png
        // gives "Element".
        Facebook.FacebookDelegate postedCallback = delegate (FBResult response)
        {
        	MATHelpers.Share("Facebook", picture.Contains("achievements") ? "Achievement":"Element");
            Debug.Log("Posted to FB, response = " + response.Text);
        };

        Action share = () =>
        {
			FB.Feed(string.Empty, link, linkName, caption, description, picture, string.Empty, string.Empty, string.Empty, string.Empty, null, postedCallback);
        };
        
        if (FB.IsLoggedIn)
        {
            share();
        }
        else
        {
            // After the login attempt the post goes out only if FB.IsLoggedIn is now true;
            // otherwise the share is dropped without any further callback.
            FB.Login(string.Empty, delegate(FBResult response)
            {
                if (FB.IsLoggedIn)
                {
                    share();
                }
            });
        }
    }

    // Post element
    public static void FacebookShareElement(Element element)
    {
		string picture = string.Format("{0}/elements/fb/{1}", CDN_PATH, element.Picture);
		// Elements use their Caption as both link name and caption, and their Flavor as the
		// description.
		facebookPublish(GameData.SHARING_URL_FB, element.Caption, element.Caption, element.Flavor, picture);
    }

    // Post achievement
    public static void FacebookShareAchievement(Achievement achievement)
    {
        LanguageManager langMgr = LanguageManager.Instance;

        // body of post for Facebook
        string fb_title = langMgr.GetTextValue("achievement." + achievement.id + ".title");
        string fb_description = langMgr.GetTextValue("achievement." + achievement.id + ".about");
		// Texts use the keys "achievement.<id>.title" and "achievement.<id>.about", and the
		// picture name is built from the same id, e.g. id 7 gives
		// .../achievements/fb/achievement.7.png.
		string fb_picture = string.Format("{0}/achievements/fb/achievement.{1}.png", CDN_PATH, achievement.id);

        // finally, post it
        facebookPublish(GameData.SHARING_URL_FB, fb_title, fb_title, fb_description, fb_picture);
    }

    // ================
    //  VK SOCIAL
    // ================

	public static void VkAuth(Action callback)
	{
		VkWebViewWrapper.Instance.Auth(callback);
	}

	public static void VkRemoveAuth()
	{
		VkWebViewWrapper.Instance.RemoveAuthData();
	}

	/// <summary>
	/// Publishing is a chain of VK callbacks that run in reverse of their declaration: Publish asks
	/// photos.getWallUploadServer for an upload URL, serverGot uploads imageSrc there,
	/// imageUploaded saves the upload, imageSaved posts the saved photo's id to the wall with the
	/// text, and imagePublished reports the share and calls callback(true).
	/// </summary>
	private static void vkPublish(string text, string imageSrc, Action<bool> callback) {
		Action<JSONObject> imagePublished = delegate(JSONObject data) {
			Debug.Log("imagePublished: " + data);
			MATHelpers.Share("Vkontakte", imageSrc.Contains("achievements") ? "Achievement":"Element");
			callback(true);
		};
			
		Action<JSONObject> imageSaved = delegate(JSONObject data) {
			Debug.Log("imageSaved: " + data);
			// The id of the first entry in the response list becomes the wall attachment.
			JSONObject response = data.GetField("response").list[0];
			string attachment = response.GetField("id").str;
			VkWebViewWrapper.Instance.PublishToWall(text, attachment, imagePublished);
		};
			
		Action<JSONObject> imageUploaded = delegate(JSONObject data) {
			Debug.Log("imageUploaded: " + data);
			VkWebViewWrapper.Instance.SaveImage(data, imageSaved);
		};
			
		Action<JSONObject> serverGot = delegate(JSONObject data) {
			Debug.Log("serverGot: " + data);
			string uploadUrl = data.GetField("response").GetField("upload_url").str;
			VkWebViewWrapper.Instance.UploadImage(imageSrc, uploadUrl, imageUploaded);
		};

        Action Publish = () => {
			Dictionary<string, string> qParams = new Dictionary<string, string>();
			// The upload server query is keyed to the current user's id taken from the wrapper.
			qParams.Add("user_id", VkWebViewWrapper.Instance.UserId);

			VkWebViewWrapper.Instance.QueryApi("photos.getWallUploadServer", qParams, serverGot);
        };
			
		if(VkWebViewWrapper.Instance.IsAuth())
		{
			Publish();
		}
		else
		{
			// When not authorised, Publish runs from the auth callback instead of immediately.
			VkWebViewWrapper.Instance.Auth(Publish);
		}
	}

    // Post element
    public static void VkShareElement(Element element)
    {
		string imagePath = string.Format("{0}/elements/vk/{1}", CDN_PATH, element.Picture);
        // The post text is caption and flavor separated by a blank line, e.g. "Tiger \n\n Heavy
        // tank".
        string text = string.Format("{0} \n\n {1}", element.Caption, element.Flavor);

		// The result callback is a no-op, so the outcome of the post is not observed here.
		vkPublish(text, imagePath, (bool res) => {});
    }

    // Post achievement
    public static void VkShareAchievement(Achievement achievement)
    {
        LanguageManager langMgr = LanguageManager.Instance;

        // body of post for VK
        string title = langMgr.GetTextValue("achievement." + achievement.id + ".title");
        string description = langMgr.GetTextValue("achievement." + achievement.id + ".about");
		string picture = string.Format("{0}/achievements/vk/achievement.{1}.png", CDN_PATH, achievement.id);

		string text = string.Format("{0} \n\n {1}", title, description);

		vkPublish(text, picture, (bool res) => {});
    }

	// =================
	//  TWITTER SOCIAL
	// =================

	static void publishToTwitter(string text, string image)
	{
		// Tweets right away when authorised; otherwise the same tweet is sent from the auth
		// callback.
		if(TwitterWebViewWrapper.Instance.IsAuth())
		{
			TwitterWebViewWrapper.Instance.SendTwit(text, image);
		}
		else
		{
			TwitterWebViewWrapper.Instance.Auth(delegate {
				TwitterWebViewWrapper.Instance.SendTwit(text, image);
			});
		}
	}

	// Post element
	public static void TwitterShareElement(Element element)
	{
		LanguageManager langMgr = LanguageManager.Instance;
		// The localized "share.tweeter.tank" text is a format string whose {0} receives the
		// element caption.
		string text = string.Format(langMgr.GetTextValue("share.tweeter.tank"), element.Caption);
		
		string imagePath = string.Format("{0}/elements/tw/{1}", CDN_PATH, element.Picture);

		publishToTwitter(text, imagePath);
	}

	// Post achievement
	public static void TwitterShareAchievement(Achievement achievement)
	{
		LanguageManager langMgr = LanguageManager.Instance;

		string title = langMgr.GetTextValue("achievement." + achievement.id + ".title");
		// The localized achievement title is inserted into the {0} slot of the
		// "share.tweeter.achievement" text.
		string text = string.Format(langMgr.GetTextValue("share.tweeter.achievement"), title);

		string imagePath = string.Format("{0}/achievements/tw/achievement.{1}.png", CDN_PATH, achievement.id);

		publishToTwitter(text, imagePath);
	}
}
