/*
 * Dialog with VK, Twitter and Facebook buttons that works in two modes. Built with the plain
 * Create, it has no ShareElement or ShareAchievement, and each button logs the user in or out of
 * that network; the Status checkmarks show who is authorized. Built with an Element or
 * Achievement, a button shares that object through SocialHelpers and then closes the dialog. Awake
 * sets the checkmarks during Instantiate. The typed Create overloads hide all three afterwards, so
 * share mode never shows them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.achievement;

public class ShareDialogCtrlNew : MonoBehaviour, IDialogController, IHardBtnBack
{
	/// <summary>
	/// When both fields are set, the buttons share the element, because it is checked first.
	/// </summary>
	public Element ShareElement;
    public Achievement ShareAchievement;

    void updateVkBtn()
    {
        var status = transform.FindChild("Panel/Social/Wrapper/Network/Vkontakte/Status").gameObject;

        status.SetActive(VkWebViewWrapper.Instance.IsAuth());
    }

    void updateTwitterBtn()
    {
        var status = transform.FindChild("Panel/Social/Wrapper/Network/Twitter/Status").gameObject;

        status.SetActive(TwitterWebViewWrapper.Instance.IsAuth());
    }

    void updateFbBtn()
    {
        var status = transform.FindChild("Panel/Social/Wrapper/Network/Facebook/Status").gameObject;

        status.SetActive(FB.IsLoggedIn);
    }

    public void BtnVk()
    {
        AudioFxSound.Instance.Play("menu_click");

        // Both fields null means account mode: the button toggles VK authorization.
        if (ShareElement == null && ShareAchievement == null)
        {
            if (VkWebViewWrapper.Instance.IsAuth())
            {
                SocialHelpers.VkRemoveAuth();
                updateVkBtn();
            }
            else
            {
                // The checkmark updates only when the auth flow calls back.
                SocialHelpers.VkAuth(updateVkBtn);
            }
        }
        else
        {
            if (ShareElement != null)
            {
                SocialHelpers.VkShareElement(ShareElement);
            }
            else if (ShareAchievement != null)
            {
                SocialHelpers.VkShareAchievement(ShareAchievement);
            }

            BtnClose();
        }
    }
    public void BtnTwitter()
    {
        AudioFxSound.Instance.Play("menu_click");

        if (ShareElement == null && ShareAchievement == null)
        {
            if (TwitterWebViewWrapper.Instance.IsAuth())
            {
                TwitterWebViewWrapper.Instance.RemoveAuth();
                updateTwitterBtn();
            }
            else
            {
                TwitterWebViewWrapper.Instance.Auth(updateTwitterBtn);
            }
        }
        else
        {
            if (ShareElement != null)
            {
                SocialHelpers.TwitterShareElement(ShareElement);
            }
            else if (ShareAchievement != null)
            {
                SocialHelpers.TwitterShareAchievement(ShareAchievement);
            }

            BtnClose();
        }
    }

    public void BtnFb()
    {
        AudioFxSound.Instance.Play("menu_click");
        // With the Facebook SDK not yet initialized, the button only plays the click sound, in
        // either mode.
        if (!FB.IsInitialized)
            return;

        if (ShareElement == null && ShareAchievement == null)
        {
            if (FB.IsLoggedIn)
            {
                FB.Logout();
                // The refresh is delayed 1 s through Invoke, which finds the method by name; the
                // string must stay equal to updateFbBtn.
                Invoke("updateFbBtn", 1);
            }
            else
                FB.Login(string.Empty, result =>
                {
                    if (FB.IsLoggedIn)
                        updateFbBtn();
                });
        }
        else
        {
            if (ShareElement != null)
            {
                SocialHelpers.FacebookShareElement(ShareElement);
            }
            else
            {
                // ShareAchievement is non-null here, because the outer check ruled out both fields
                // being null.
                SocialHelpers.FacebookShareAchievement(ShareAchievement);
            }
            BtnClose();
        }


    }

    public void BtnClose()
    {
        GetComponent<Animator>().SetTrigger("Hide");
        // Destroyed 0.6 s later so the Hide animation can play; nothing else is cleared.
        Destroy(gameObject, 0.6f);
    }

    public void DisableAllChecks()
    {
        transform.FindChild("Panel/Social/Wrapper/Network/Vkontakte/Status").gameObject.SetActive(false);
        transform.FindChild("Panel/Social/Wrapper/Network/Facebook/Status").gameObject.SetActive(false);
        transform.FindChild("Panel/Social/Wrapper/Network/Twitter/Status").gameObject.SetActive(false);
    }

    void Awake()
    {
        // Runs inside Instantiate, before any Create overload sets a share target.
        updateVkBtn();
        updateTwitterBtn();
        updateFbBtn();
    }

    public static ShareDialogCtrlNew Create()
    {
        var prefab = Resources.Load<GameObject>("Prefabs/Dialog/Share Dialog");
        var gameObject = Instantiate(prefab);
        // Parented under the scene canvas with its local layout kept.
        gameObject.transform.SetParent(SceneController.Instance.Canvas.transform, false);
        var controller = gameObject.GetComponent<ShareDialogCtrlNew>();
        return controller;
    }

    public static ShareDialogCtrlNew Create(Element element)
    {
        var controller = Create();
        controller.ShareElement = element;
        // Clears the checkmarks that Awake set, because this dialog is now in share mode.
        controller.DisableAllChecks();
        return controller;
    }

    public static ShareDialogCtrlNew Create(Achievement achievement)
    {
        var controller = Create();
        controller.ShareAchievement = achievement;
        controller.DisableAllChecks();
        return controller;
    }

    public void onHardBtnBack()
    {
        BtnClose();
    }
}
