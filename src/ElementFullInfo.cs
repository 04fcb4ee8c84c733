/*
 * Fills a detailed element card with its caption, description, picture and a badge for the
 * element's group. SetData is the entry point and takes everything straight from the Element. The
 * picture comes from ImagesController by name, and FactoryEntity builds the badge under the
 * IconsGroup child.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.cyvomex.tanks;

public class ElementFullInfo : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    public void SetData(Element element)
    {
        UpdateTexts(element);
        UpdateImage(element);
        // Each call instantiates a new group badge, so calling SetData again on the same card adds
        // another badge.
        UpdateGroup(element);
    }

    private void UpdateGroup(Element element)
    {
        Transform iconsGroup = transform.FindChild("PanelElements/ElementImage/IconsGroup");
        FactoryEntity.GetSmallGroupInfo(element.Group, iconsGroup);
    }

    private void UpdateTexts(Element element)
    {
        Transform caption = transform.FindChild("PanelElements/InfoDetail/Panel/Texts/Title/Text");
        Text captionText = caption.GetComponent<Text>();
        captionText.text = element.Caption;

        Transform description = transform.FindChild("PanelElements/InfoDetail/Panel/Texts/Description");
        Text descriptionText = description.GetComponent<Text>();
        // Line breaks are removed without adding a space, so "a\nb" shows as "ab".
        descriptionText.text = element.Flavor.Replace("\n", string.Empty);
    }

    private void UpdateImage(Element element)
    {
        Sprite sprite = ImagesController.Instance.GetSpriteByName(element.PictureName);
        Transform picture = transform.FindChild("PanelElements/ElementImage/Picture");
        Image image = picture.GetComponent<Image>();
        image.sprite = sprite;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
