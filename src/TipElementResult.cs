/*
 * Shows a popup announcing a newly found element. Awake spawns a close button under the Canvas and
 * caches the popup's caption, image, name and description children. Show fills those children from
 * an Element and fires the "Show" animator trigger. The close button and the hardware back button,
 * through onHardBtnBack, both end in HideThenDestroy.
 */
using System;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;

using UnityEngine;
using UnityEngine.UI;
using Element = ru.cyvomex.tanks.Element;
using GameData = ru.cyvomex.tanks.datahelpers.GameData;
using Nation = ru.cyvomex.tanks.Nation;
using Random = System.Random;
using SmartLocalization;

public class TipElementResult : MonoBehaviour, IHardBtnBack {

    GameObject caption;
    GameObject elementImage;
    GameObject elementName;
    GameObject elementDescription;
    GameObject closeBtn;
    public TipElementResult() {
    }

    /// <summary>
    /// Only direct children are moved; deeper descendants keep their layers. MakeVisible puts the
    /// same children back on "Default".
    /// </summary>
    public void MakeHidden() {
        foreach(Transform child in transform) {
            child.gameObject.layer = LayerMask.NameToLayer("Hidden");
        }
    }

    public void MakeVisible() {
        foreach(Transform child in transform) {
            child.gameObject.layer = LayerMask.NameToLayer("Default");
        }
    }

    /// <summary>
    /// Relies on the child references cached in Awake and on an Animator on this object; a missing
    /// component throws here.
    /// </summary>
    public void Show(Element element) {

        var imageComponent = elementImage.GetComponent<SpriteRenderer>();
        var captionComponent = caption.GetComponent<TextMesh>();
        var nameComponent = elementName.GetComponent<TextMesh>();
        var descriptionComponent = elementDescription.GetComponent<TextMesh>();

        imageComponent.sprite = ImagesController.Instance.GetSpriteByName(element.PictureName);
        captionComponent.text = LanguageManager.Instance.GetTextValue("screen.tip.newelement.caption");
        nameComponent.text = element.Caption;
        descriptionComponent.text = element.Flavor;

        Animator scaleAnim = GetComponent<Animator>();
        scaleAnim.SetTrigger("Show");
    }

	void Awake () {
		var btn = (GameObject)Resources.Load("Prefabs/Bottom Button");
		closeBtn = (GameObject)Instantiate(btn,Vector3.zero,Quaternion.identity);

		
		// Parented to the Canvas found by name rather than to this popup, so destroying the popup
		// alone would leave the button behind.
		closeBtn.transform.SetParent(GameObject.Find("Canvas").transform, false);
		var button = closeBtn.transform.FindChild ("Button").GetComponent<Button> ();
		button.onClick.AddListener (() => {
			HideThenDestroy();
		});
		
        // Children are looked up by exact name; a missing one makes FindChild return null and the
        // .gameObject access throw.
        caption = transform.FindChild("Caption").gameObject;
        elementImage = transform.FindChild("Image Element").gameObject;
        elementName = transform.FindChild("Name").gameObject;
        elementDescription = transform.FindChild("Description").gameObject;
	}
	
	/// <summary>
	/// Destroys the close button, which lives under the Canvas, and the popup itself.
	/// </summary>
	public void HideThenDestroy () {
		
		Destroy (closeBtn);
		Destroy (gameObject);
	}
	
	public void onHardBtnBack () {
		HideThenDestroy();
	}
}
