/*
 * Shows a group's caption and picture in a small badge; SetData writes group.Caption to the Title
 * child and the sprite found by group.PictureName to the Picture child.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.cyvomex.tanks;

public class GroupSmallInfo : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {

    }

    public void SetData(GroupElements group)
    {
        UpdateText(group);
        UpdateImage(group);
    }

    private void UpdateText(GroupElements group)
    {
        Transform title = transform.FindChild("Title");
        Text captionText = title.GetComponent<Text>();
        captionText.text = group.Caption;
    }

    private void UpdateImage(GroupElements group)
    {
        string pictureName = group.PictureName;
        Sprite sprite = ImagesController.Instance.GetSpriteByName(pictureName);
        Transform picture = transform.FindChild("Picture");
        Image image = picture.GetComponent<Image>();
        image.sprite = sprite;
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
