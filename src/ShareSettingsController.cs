/*
 * Settings-panel version of the share dialog's account mode. Each of the three buttons logs in or
 * out of its network. A Status checkmark under Panel/SideOptions shows the current authorization.
 * Awake syncs all three checkmarks when the panel is created.
 */
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.audio;
using UnityEngine;
using UnityEngine.UI;

public class ShareSettingsController : MonoBehaviour
{
    private void Awake()
    {
        updateVkBtn();
        updateTwitterBtn();
        updateFbBtn();
    }

    private void updateVkBtn()
    {
        var status = transform.FindChild("Panel/SideOptions/Social/Wrapper/Network/Vkontakte/Status").gameObject;
       
        status.SetActive(VkWebViewWrapper.Instance.IsAuth());
    }

    private void updateTwitterBtn()
    {
        var status = transform.FindChild("Panel/SideOptions/Social/Wrapper/Network/Twitter/Status").gameObject;

        status.SetActive(TwitterWebViewWrapper.Instance.IsAuth());
    }

    private void updateFbBtn()
    {
        var status = transform.FindChild("Panel/SideOptions/Social/Wrapper/Network/Facebook/Status").gameObject;
        
        status.SetActive(FB.IsLoggedIn);
    }

    public void BtnVk()
    {
        AudioFxSound.Instance.Play("menu_click");

        // Logged in: logout finishes here, so the checkmark refreshes at once. Logged out: the
        // refresh waits for the auth callback.
        if (VkWebViewWrapper.Instance.IsAuth())
        {
            SocialHelpers.VkRemoveAuth();
            updateVkBtn();
        }
        else
        {
            SocialHelpers.VkAuth(updateVkBtn);
        }
    }
    public void BtnTwitter()
    {
        AudioFxSound.Instance.Play("menu_click");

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

    public void BtnFb()
    {
        AudioFxSound.Instance.Play("menu_click");
        // Nothing happens until the Facebook SDK is initialized.
        if (!FB.IsInitialized)
            return;

        if (FB.IsLoggedIn)
        {
            FB.Logout();
            // Invoke calls the method by name 1 s later; renaming updateFbBtn would break the
            // refresh.
            Invoke("updateFbBtn", 1);
        }
        else
            FB.Login(string.Empty, result =>
            {
                // A cancelled or failed login leaves the checkmark unchanged.
                if (FB.IsLoggedIn)
                    updateFbBtn();
            });
    }

    /// <summary>
    /// Hides all three checkmarks, whatever the login state.
    /// </summary>
    public void DisableAllChecks()
    {
        transform.FindChild("Panel/SideOptions/Social/Wrapper/Network/Vkontakte/Status").gameObject.SetActive(false);
        transform.FindChild("Panel/SideOptions/Social/Wrapper/Network/Facebook/Status").gameObject.SetActive(false);
        transform.FindChild("Panel/SideOptions/Social/Wrapper/Network/Twitter/Status").gameObject.SetActive(false);
    }
}
