/*
 * Shows an element's caption and picture in a compact card. SetData writes the caption to the
 * Caption child, then looks up a sprite by the element's picture name and writes it to the Picture
 * child.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.cyvomex.tanks;

public class ElementSmallInfo : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {

    }

    public void SetData(Element element)
    {
        UpdateText(element);
        UpdateImage(element);
    }

    private void UpdateText(Element element)
    {
        Transform text = transform.FindChild("Caption");
        Text captionText = text.GetComponent<Text>();
        captionText.text = element.Caption;
    }

    private void UpdateImage(Element element)
    {
        Sprite sprite = ImagesController.Instance.GetSpriteByName(element.PictureName);
        Transform picture = transform.FindChild("Picture");
        Image image = picture.GetComponent<Image>();
        image.sprite = sprite;
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
