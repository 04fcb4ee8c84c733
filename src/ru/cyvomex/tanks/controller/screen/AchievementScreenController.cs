/*
 * Achievement list screen, built in code each time it is shown. load counts open achievements and
 * adds a title with an open/total counter. It then lays out each achievement as an icon with a
 * localized caption, four per row background, inside a scroll panel, and dims closed ones. Each
 * icon gets a button that opens the achievement dialog. Show builds the list and animates in
 * through isVisible; Hide animates out and destroys the object after 0.25 s, so each visit builds
 * a fresh instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SmartLocalization;
using ru.cyvomex.tanks.@event;
using ru.cyvomex.tanks.utils;
using ru.cyvomex.tanks.achievement;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.controller.dialog;

namespace ru.cyvomex.tanks.controller.screen
{
		public class AchievementScreenController:MonoBehaviour, IScreenController

		{

		public void Show ()
		{
			load ();
			
			Animator animator = GetComponent<Animator> ();
			animator.SetBool ("isVisible", true);
		}

		public void Hide ()
		{
			Animator animator = GetComponent<Animator> ();
			animator.SetBool ("isVisible", false);
			Destroy (gameObject, 0.25f);
		}

		/// <summary>
		/// The back key acts like the on-screen back button and goes to nation selection.
		/// </summary>
		public void onHardBtnBack ()
		{
			BtnBackClick ();
		}


		public void BtnBackClick ()
		{
			AudioFxSound.Instance.Play ("menu_click");
			SceneController.Instance.ShowNationSelection ();
		}

		public void load ()
		{
			GameObject main = transform.FindChild ("Main").gameObject;
			GameObject panel = main.transform.FindChild ("ScrollMask/ScrollPanel").gameObject;

			// Each achievement's index in this list sets its row and column below.
			List<Achievement> list = Achievement.List;
			LanguageManager lm = LanguageManager.Instance;


			// Counts open achievements for the counter; for example, 3 open out of 10 gives
			// "3/10".
			int openCount = 0;
			foreach (Achievement a in list)
				if (AchievementController.Instance.isOpen (a)) {
					openCount++;
				}

			Sprite spTopItem = Resources.Load<Sprite> ("Images/Achievement/achievement_box_top");	
			Sprite spItem = Resources.Load<Sprite> ("Images/Achievement/achievement_box_item");	
			Font fontUbuntu = UtilFonts.UBUNTU_BOLD;
		
			//#0.title
			string achievementTitle = lm.GetTextValue ("screen.achievement.title");
			Text title = addText (main, fontUbuntu, achievementTitle);
			title.fontSize = 30;
			title.alignment = TextAnchor.MiddleLeft;
			title.color = new Color32 (78, 77, 77, 255);

			RectTransform rtTitle = (RectTransform)title.gameObject.transform;
			// With the pivot at bottom-left and the anchors at Main's top-left, the title's
			// bottom-left corner sits 40 units in and 7 below Main's top.
			rtTitle.pivot = new Vector2 (0f, 0f);
			rtTitle.anchorMin = new Vector2 (0f, 1f);
			rtTitle.anchorMax = new Vector2 (0f, 1f);
			rtTitle.anchoredPosition = new Vector2 (40f, -7f);
			rtTitle.sizeDelta = new Vector2 (577f, 47f);

			//#0.1 nums
			string countStr = openCount + "/" + list.Count;
			// The counter is a child of the title and keeps the default centred anchors, so at
			// position zero it sits at the title's centre.
			Text counter = addText (title.gameObject, fontUbuntu, countStr);
			counter.font = UtilFonts.UBUNTU_REGULAR;
			counter.fontSize = 32;
			counter.alignment = TextAnchor.MiddleLeft;

			RectTransform rtCounter = (RectTransform)counter.gameObject.transform;
			rtCounter.anchoredPosition = new Vector2 (0f, 0);
			rtCounter.sizeDelta = new Vector2 (160f, 59f);

			//#1
			Image topItem = null;
			for (int i = 0; i < list.Count; i++) {
				Achievement achievement = list [i];
				bool isOpenAchievement = AchievementController.Instance.isOpen (achievement);

				// Indices 0, 4, 8 and so on start a new row background. Index 0 uses the top-box
				// sprite and later rows use the plain item sprite, each with a preferred height of
				// 210.
				if (i % 4 == 0) {
					if (i == 0) {
						topItem = addImage (panel, "TopItem", spTopItem);
					} else {
						topItem = addImage (panel, "Item", spItem);
					}

					LayoutElement layoutElement = topItem.gameObject.AddComponent<LayoutElement> ();
					layoutElement.preferredHeight = 210;
				}


				//#2
				Image achievementIcon = addImage (topItem.gameObject, "Icon", achievement.Image);
				// Closed achievements are tinted to 0.39 on every channel, which makes them grey
				// and mostly transparent.
				if (!isOpenAchievement) {
					achievementIcon.color = new Color (0.39f, 0.39f, 0.39f, 0.39f);
				}

				RectTransform rtAchievementIcon = (RectTransform)achievementIcon.gameObject.transform;
				rtAchievementIcon.anchorMin = new Vector2 (0f, 1f);
				rtAchievementIcon.anchorMax = new Vector2 (0f, 1f);
				// x steps 246.07 per column from 636.8: column 0 sits at 636.8 and column 3 at
				// 636.8 + 3 × 246.07 = 1375.01, each 94 below the row's top.
				rtAchievementIcon.anchoredPosition = new Vector2 (636.8f + i % 4 * 246.07f, -94f);
				rtAchievementIcon.sizeDelta = new Vector2 (217.7f, 188f);

			//#3
				string achievementThemeTask = lm.GetTextValue ("achievement." + achievement.id + ".title");
				Text achievementTheme = addText (achievementIcon.gameObject, fontUbuntu, achievementThemeTask);
				achievementTheme.fontSize = 16;
				achievementTheme.alignment = TextAnchor.MiddleCenter;

				achievementTheme.resizeTextForBestFit = true;
				achievementTheme.resizeTextMaxSize = 16;
				achievementTheme.resizeTextMinSize = 10;


				RectTransform rtAchievementTheme = (RectTransform)achievementTheme.gameObject.transform;
				rtAchievementTheme.anchorMin = new Vector2 (0f, 1f);
				rtAchievementTheme.anchorMax = new Vector2 (0f, 1f);
				// The caption is a child of the icon, placed 181 (94 + 87) below the icon's
				// top-left and 109.08 in.
				rtAchievementTheme.anchoredPosition = new Vector2 (109.08f, -(94f + 87f));
				rtAchievementTheme.sizeDelta = new Vector2 (223.17f, 35f);

				Button button = achievementIcon.gameObject.AddComponent<Button> ();
				button.transition = Selectable.Transition.ColorTint;

				// achievement and isOpenAchievement are declared inside the loop body, so each
				// button captures its own values rather than the last iteration's.
				button.onClick.AddListener (() => {
					AchievementDialogController.Show (achievement,isOpenAchievement);
				});
			}

			// A fully transparent block with a preferred height of 140 pads the end of the list.
			Image bottomItem = addImage (panel, "EmptyBlock", spItem);

			LayoutElement lastPadding = bottomItem.gameObject.AddComponent<LayoutElement> ();
			lastPadding.preferredHeight = 140;
			bottomItem.color = new Color (1f, 1f, 1f, 0f);


			transform.FindChild ("Menu/Text").GetComponent<Text> ().text = lm.GetTextValue ("screen.achievement.title");
		}

		/// <summary>
		/// Creates a child with an Image sized to the sprite's native size, with unit scale and
		/// zero local position. Assigning parent directly keeps the world transform, which these
		/// resets then overwrite.
		/// </summary>
		Image addImage (GameObject parent, string nameGo, Sprite sprite)
		{
			GameObject gameObject = new GameObject (nameGo);
			gameObject.transform.parent = parent.transform;				
			gameObject.transform.localScale = Vector3.one; 
			gameObject.transform.localPosition = Vector3.zero;

			gameObject.AddComponent<RectTransform> ();

			Image image = gameObject.AddComponent<Image> ();
			image.sprite = sprite;
			image.preserveAspect = true;

			// Callers such as the icon loop override this size through sizeDelta.
			image.SetNativeSize ();

			return image;
		}


		/// <summary>
		/// Creates a black, centred child Text object named after its own text; callers then set
		/// its size and position.
		/// </summary>
		Text addText (GameObject parent, Font font, string value)
		{
			GameObject gameObjectTitle = new GameObject (value);
			gameObjectTitle.transform.parent = parent.transform;				
			gameObjectTitle.transform.localScale = Vector3.one; 
			gameObjectTitle.transform.localPosition = Vector3.zero;

			Text text = gameObjectTitle.AddComponent<Text> ();

			text.text = value;
			text.font = font;
			text.alignment = TextAnchor.MiddleCenter;
			text.color = new Color (0f, 0f, 0f);
	
			return text;
		}
	}
		
}
