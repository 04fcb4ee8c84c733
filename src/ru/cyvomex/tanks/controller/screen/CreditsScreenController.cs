/*
 * Credits screen that shows and hides through the Animator's isVisible flag and destroys itself
 * 0.25 s after Hide. Its buttons open external pages, and back returns to the main menu.
 */
using UnityEngine;
using ru.cyvomex.tanks.@event;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;
using ru.cyvomex.tanks.utils;

namespace ru.cyvomex.tanks.controller.screen
{
		public class CreditsScreenController:MonoBehaviour,IScreenController
		
		{
		
		public void Show ()
		{			
			Animator animator = GetComponent<Animator> ();
			animator.SetBool ("isVisible", true);
		}
		
				public void Hide ()
		{
				Animator animator = GetComponent<Animator> ();
				animator.SetBool ("isVisible", false);
				Destroy (gameObject, 0.25f);

		}

		public void onBtnOpenUrlRennerel ()
		{
			var url = "http://studio.example/index_en.html";
			var locale=UtilLocale.Instance.GetLocale();
		
			// Only a locale of exactly "ru" switches to the second address; any other value keeps
			// the first.
			if (locale=="ru"){
				url="http://studio.example";
			}

			Application.OpenURL(url);
		}


		public void onBtnOpenUrlMelnoNia ()
		{
			Application.OpenURL("http://publisher.example/");
		}


		public void onHardBtnBack(){
			BtnBackClick ();
		}


		public void BtnBackClick ()
		{
			AudioFxSound.Instance.Play ("menu_click");
			SceneController.Instance.ShowMainMenu ();
		}
	}
}
