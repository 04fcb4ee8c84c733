/*
 * Shows an Ellipsis child when the Text's preferred width exceeds this object's rect width. Update
 * re-measures only when the string or the rect width changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(HorizontalLayoutGroup))]
public class TextOverflowEllipsisPro : MonoBehaviour
{
    private Text text;
    private GameObject ellipsis;
    private RectTransform parentRect;
    private float textWidth, parentWidth;
    private string textStr = string.Empty;

    void Awake()
    {
        ellipsis = transform.Find("Ellipsis").gameObject;
        parentRect = GetComponent<RectTransform>();
        text = transform.Find("Text").GetComponent<Text>();
    }

    private void Start()
    {
    }

    void Update()
    {
        // Mathf.Approximately stops small float differences in the width from causing a re-measure
        // every frame.
        if (text.text != textStr || !Mathf.Approximately(parentRect.rect.width, parentWidth))
        {
            CheckTextWidth();
            textStr = text.text;
        }
    }

    void CheckTextWidth()
    {
        // Preferred width is the full width the text wants, e.g. 240 against a width of 200 turns
        // the ellipsis on.
        textWidth = LayoutUtility.GetPreferredWidth(text.rectTransform);
        parentWidth = parentRect.rect.width;
        ellipsis.SetActive(textWidth > parentWidth);
    }
}
