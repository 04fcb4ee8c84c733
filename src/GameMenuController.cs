using UnityEngine;
using UnityEngine.UI;
using ru.cyvomex.tanks.audio;

public delegate void ShowTipsMenuHandler();

/// <summary>
/// Game menu controller.
/// </summary>
public class GameMenuController : MonoBehaviour
{
    #region Variables

    public TipsController TipsController;
    private Image tipButtonHighlight;

    #endregion

    public event ShowTipsMenuHandler OnShowTips;

    #region Public Functions

    /// <summary>
    /// Handles back button event. 
    /// </summary>
    public void BtnBack()
    {
        AudioFxSound.Instance.Play("menu_click");
        SceneController.Instance.ShowNationSelection();
    }
    
    /// <summary>
    /// Handles shop button event.
    /// </summary>
    public void BtnShop()
    {
        AudioFxSound.Instance.Play("menu_click");
        SceneController.Instance.ShowShopScreen();
    }

    /// <summary>
    /// Handles tips button event.
    /// </summary>
    public void BtnTips()
    {
        AudioFxSound.Instance.Play("menu_click");

        // The prefab is loaded on every press, including the press that only closes an open tips
        // panel.
        GameObject tipsPrefab = (GameObject) Resources.Load("Prefabs/Tips");

        // The button toggles: a non-null TipsController means the panel is open, so this press
        // hides it and forgets the reference.
        if (TipsController != null)
        {
            TipsController.Hide();
            TipsController = null;
        }
        else
        {
            GameObject tips = (GameObject) Instantiate(tipsPrefab, Vector3.zero, Quaternion.identity);
            tips.transform.SetParent(SceneController.Instance.Canvas.transform, false);
            TipsController = tips.GetComponent<TipsController>();
            // Forwards the panel's request to GameMenuController subscribers; OnShowTips is
            // null-checked because it may have no listeners.
            TipsController.OnShowTipsMenu += () =>
            {
                if(OnShowTips != null)
                    OnShowTips();
            };
            TipsController.Show();
            // First sibling under the canvas makes the tips panel draw behind every other canvas
            // child.
            tips.transform.SetAsFirstSibling();
        }


    }

    /// <summary>
    /// Handles history button event.
    /// </summary>
    public void BtnHistory()
    {
        SceneController.Instance.ShowGlossaryScreen();
    }

    /// <summary>
    /// Handles help button event.
    /// </summary>
    public void BtnHelp()
    {
        SceneController.Instance.ShowHelpScreen();
    }

    /// <summary>
    /// This function allows turn highlight tip button. Invoke this function if user
    /// was not listened sound tips.
    /// </summary>
    /// <param name="enabled">Enable or disable highlight tip button.</param>
    public void SwitchTipHightlight(bool enabled)
    {
        // Unity's boolean conversion of the Image skips the call if the highlight was never found
        // or has been destroyed.
        if (tipButtonHighlight)
        {
            tipButtonHighlight.enabled = enabled;
        }
    }
    
    /// <summary>
    /// Animates the "Show" event.
    /// </summary>
    public void Show()
    {
        Animator animator = GetComponent<Animator>();
        animator.SetBool("show", true);
    }
    
    /// <summary>
    /// Animates the "Hide" event.
    /// </summary>
    public void Hide()
    {
        Animator animator = GetComponent<Animator>();
        animator.SetBool("show", false);

        // Hiding the menu also hides an open tips panel and clears the reference, so the next tips
        // press opens a fresh one.
        if (TipsController != null)
        {
            TipsController.Hide();
            TipsController = null;
        }
    }

    #endregion

    #region Unity Functions

    private void Awake()
    {
        // The child path must match the prefab hierarchy; FindChild returns null for a missing
        // path and GetComponent then throws.
        tipButtonHighlight = transform.FindChild("Panel/Button Headphone/Highlight").GetComponent<Image>();
    }
    
    private void Update()
    {
    }

    #endregion

}
