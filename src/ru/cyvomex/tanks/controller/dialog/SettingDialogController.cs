/*
 * Settings dialog with music and sound toggles stored in GameSetting and shown as on/off sprites
 * from the "ui" sheet. createAndShow plays the open sound, instantiates the prefab under the
 * canvas and refreshes both indicators. It wires the data-reset button in the editor and debug
 * builds, hides it otherwise, and then starts the Show animation. Each toggle flips its setting,
 * then refreshes its sprite. The music toggle also starts or stops AudioFxMusic. Share opens
 * ShareDialogCtrlNew in account mode. Closing plays Hide and destroys the dialog 0.25 s later.
 */
using SmartLocalization;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;
using ru.cyvomex.tanks.utils;
using UnityEngine;
using UnityEngine.UI;

namespace ru.cyvomex.tanks.controller.dialog
{
    public class SettingDialogController : MonoBehaviour, IDialogController, IHardBtnBack
    {
        /// <summary>
        /// Loaded on first use by SpriteOn and SpriteOff, then reused by both indicators.
        /// </summary>
        private Sprite _spriteOn;
        private Sprite _spriteOff;
        
        private Image _imageStatusMusic;
        private Image _imageStatusSound;


        public Sprite SpriteOn
        {
            get
            {
                if (_spriteOn == null)
                {
                    // The sprite is loaded from the sheet only the first time; later calls return
                    // the cached one.
                    _spriteOn = ImagesController.Instance.GetSpriteFromSheet("ui","setting_on");
                }
                return _spriteOn;
            }
        }

        public Sprite SpriteOff
        {
            get
            {
                if (_spriteOff == null)
                {
                    _spriteOff = ImagesController.Instance.GetSpriteFromSheet("ui","setting_off");
                }
                return _spriteOff;
            }
        }

        public Image ImageStatusMusic
        {
            get
            {
                if (_imageStatusMusic == null)
                {
                    // Found lazily, so the refresh methods work even before any other setup has
                    // run.
                    _imageStatusMusic = transform.FindChild("Panel/Group Button/Music/Button Music/Status").GetComponent<Image>();
                }
                return _imageStatusMusic;
            }
        }

        public Image ImageStatusSound
        {
            get
            {
                if (_imageStatusSound == null)
                {
                    _imageStatusSound = transform.FindChild("Panel/Group Button/Sound/Button Sound/Status").GetComponent<Image>();
                }
                return _imageStatusSound;
            }
        }

        public void refreshStatusMusic()
        {
            ImageStatusMusic.sprite = GameSetting.Instance.IsMusic ? SpriteOn : SpriteOff;
        }

        public void BtnMusicClick()
        {
            // Flipped first so that the sprite and the player both follow the new value.
            GameSetting.Instance.IsMusic = !GameSetting.Instance.IsMusic;
            refreshStatusMusic();
            if (GameSetting.Instance.IsMusic)
            {
                AudioFxMusic.Instance.play();
            }
            else
            {
                AudioFxMusic.Instance.stop();
            }
            // Plays after the change, so this click follows the updated settings.
            AudioFxSound.Instance.Play("menu_click");
        }

        public void refreshStatusSound()
        {
            ImageStatusSound.sprite = GameSetting.Instance.IsSound ? SpriteOn : SpriteOff ;
        }

        public void BtnSoundClick()
        {
            // Flipped before the refresh, so the sprite shows the new state.
            GameSetting.Instance.IsSound = !GameSetting.Instance.IsSound;
            refreshStatusSound();
            AudioFxSound.Instance.Play("menu_click");
        }

		public void BtnShareClick()
		{
            // The plain Create leaves both share targets null, so the dialog opens in account mode
            // with live checkmarks.
            ShareDialogCtrlNew.Create();
		}
       

        public static SettingDialogController createAndShow()
        {
            AudioFxSound.Instance.Play("Tank_Masters_11_1");
            var dialog = (GameObject)Instantiate(HashPrefab.Instance.get("Prefabs/Dialog/Setting Dialog"), Vector3.zero, Quaternion.identity);
            dialog.transform.SetParent(SceneController.Instance.Canvas.transform, false);
            var controller = dialog.GetComponent<SettingDialogController>();
            controller.refreshStatusMusic();
            controller.refreshStatusSound();
            // In the editor and debug builds a click deletes every PlayerPrefs key; elsewhere the
            // button is hidden.
            var resetBtn = dialog.transform.FindChild("Panel/Data Reset").gameObject;
            if (Application.isEditor || Debug.isDebugBuild)
                resetBtn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    PlayerPrefs.DeleteAll();
                });
            else
                resetBtn.SetActive(false);
            
            // The Show trigger runs only after the indicators and the reset button are set up.
            controller.Show();
            
            return controller;
        }

        private void Show()
        {
            var animator = GetComponent<Animator>();
            animator.SetTrigger("Show");
        }

        public void HideThenDestroy()
        {
            AudioFxSound.Instance.Play("menu_click");
            var animator = GetComponent<Animator>();
            animator.SetTrigger("Hide");
            // Destroyed 0.25 s later so the Hide animation can play.
            Destroy(this.gameObject, 0.25f);
        }

        public void onHardBtnBack()
        {
            HideThenDestroy();
        }
    }
}
