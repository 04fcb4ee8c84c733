/*
 * A two-panel help screen driven by an Animator. isVisible shows or hides it, and
 * isShowSecondPanel switches panels; that flag is mirrored in a field so the back button knows
 * which panel is up. Show resets to the first panel and fills every label from localization keys.
 * The previous screen passed to setLastIScreenController decides where back leads.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using ru.cyvomex.tanks.audio;

namespace ru.cyvomex.tanks.controller.screen
{
	public class HelpScreenController : MonoBehaviour, IScreenController
	{
		private bool		isShowSecondPanel;
		private IScreenController lastIScreenController;

		public void Show()
		{
			// Each Show starts on the first panel, and the animator parameter is set to match the
			// field.
			isShowSecondPanel = false;
			Animator animator = GetComponent<Animator>();
			animator.SetBool("isVisible", true);
			animator.SetBool("isShowSecondPanel", isShowSecondPanel);
			this.load();
		}

		public void Hide()
		{
			Animator animator = GetComponent<Animator>();
			animator.SetBool("isVisible", false);
			// The object is destroyed 0.25 s after the hide flag is cleared.
			Destroy(this.gameObject, 0.25f);
		}
		public void setLastIScreenController(IScreenController lastIScreenController){
			this.lastIScreenController = lastIScreenController;
		}

		void load ()
		{
			LanguageManager lm = LanguageManager.Instance;

			transform.FindChild("FirstPanel/Menu/Text").GetComponent<Text>().text = lm.GetTextValue("screen.help.title");
			
			transform.FindChild("FirstPanel/Main/Item1/Text").GetComponent<Text>().text = lm.GetTextValue("screen.help.items.1");
			transform.FindChild("FirstPanel/Main/Item2/Text").GetComponent<Text>().text = lm.GetTextValue("screen.help.items.2");
			transform.FindChild("FirstPanel/Main/Item3/Text").GetComponent<Text>().text = lm.GetTextValue("screen.help.items.3");
			transform.FindChild("FirstPanel/Main/Item4/Text").GetComponent<Text>().text = lm.GetTextValue("screen.help.items.4");


			transform.FindChild("SecondPanel/Menu/Text").GetComponent<Text>().text = lm.GetTextValue("screen.help2.title");

			transform.FindChild("SecondPanel/Main/Panel1/Image/Text1").GetComponent<Text>().text = lm.GetTextValue("screen.help2.items.1");
			transform.FindChild("SecondPanel/Main/Panel1/Image/Text2").GetComponent<Text>().text = lm.GetTextValue("screen.help2.items.2");
			transform.FindChild("SecondPanel/Main/Panel1/Image/Text3").GetComponent<Text>().text = lm.GetTextValue("screen.help2.items.3");
			transform.FindChild("SecondPanel/Main/Panel2/Image/Text4").GetComponent<Text>().text = lm.GetTextValue("screen.help2.items.4");
			transform.FindChild("SecondPanel/Main/Panel2/Image/Text5").GetComponent<Text>().text = lm.GetTextValue("screen.help2.items.5");
			transform.FindChild("SecondPanel/Main/Panel2/Image/Text6").GetComponent<Text>().text = lm.GetTextValue("screen.help2.items.6");
		}

		/// <summary>
		/// Hardware back first returns from the second panel to the first; it leaves the screen
		/// only from the first panel.
		/// </summary>
		public void onHardBtnBack ()
		{
            if (isShowSecondPanel) {
                OnBtnToFirstPanelClick();
            } else {
			    BtnBackClick();
            }
		}

		public void BtnBackClick()
		{
			AudioFxSound.Instance.Play("menu_click");
			
			// From the game screen, back reopens it with a null nation. From any other screen, or
			// with none recorded, it goes to nation selection.
			if (lastIScreenController is GameScreenController)
			{
				SceneController.Instance.ShowGameScreen(null);
			}
			else
			{
				SceneController.Instance.ShowNationSelection();
			}
		}

		/// <summary>
		/// Each panel switch plays the click sound and writes the new flag to both the field and
		/// the animator parameter.
		/// </summary>
		public void OnBtnToSecondPanelClick ()
		{
			AudioFxSound.Instance.Play("menu_click");
			isShowSecondPanel = true;
			Animator animator = GetComponent<Animator>();
			animator.SetBool("isShowSecondPanel", isShowSecondPanel);
		}
		
		public void OnBtnToFirstPanelClick ()
		{
			AudioFxSound.Instance.Play("menu_click");
			isShowSecondPanel = false;
			Animator animator = GetComponent<Animator>();
			animator.SetBool("isShowSecondPanel", isShowSecondPanel);
		}

		public void OnBtnShop ()
		{
			AudioFxSound.Instance.Play("menu_click");
			SceneController.Instance.ShowShopScreen();
		}
	}
}
