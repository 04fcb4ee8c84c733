/*
 * Displays one element's picture, caption and description, with a group tile built in its own
 * sorting layer. Touch down starts tracking the pointer in world space. While the touch lasts,
 * Update raises OnElementSlide each frame with the horizontal movement since the previous frame,
 * and touch up raises OnElementSlideFinished with the total horizontal offset from the start.
 * Setting Element rebuilds the whole view.
 */
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ru.cyvomex.tanks;
using UnityEngine.EventSystems;
using ru.cyvomex.tanks.datahelpers;
using System;
using ru.cyvomex.tanks.utils;

public delegate void ElementSlideFinishedHandler(float offsetX);
public delegate void ElementSlideInProgress(float offset);

/// <summary>
/// Result element controller show result craft combos and give to user ability to swipe
/// </summary>
public class ResultElementController : MonoBehaviour
{
    private Element _element;

    public Element Element
    {
        get
        {
            return _element;
        }
        set
        {
            // Assigning redraws at once, so the child objects that updateElement looks up must
            // exist.
            this._element = value;
            this.updateElement();
        }
    }

    public event ElementSlideFinishedHandler OnElementSlideFinished;
    public event ElementSlideInProgress OnElementSlide;

    /// <summary>
    /// Y position of description from name element
    /// </summary>
    public float TopDescriptionOffset;
    public GameObject GroupPrefab;

    private float lastOffsetX;
    public bool withWrapDescription;

    public int Index;

    /// <summary>
    /// Updates the element and call others functions to update group element and combination field.
    /// </summary>
    private void updateElement()
    {
        Sprite sprite = ImagesController.Instance.GetSpriteByName(this._element.PictureName);
        SpriteRenderer spriteRenderer = transform.FindChild("Image").GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;

        TextMesh caption = transform.FindChild("Name").GetComponent<TextMesh>();
        caption.text = this._element.Caption;

        GameObject captionGameObject = transform.FindChild("Name").gameObject;
        Bounds captionObjectBounds = captionGameObject.GetComponent<Renderer>().bounds;

        float captionElementLowerBorder = captionObjectBounds.center.y - captionObjectBounds.size.y / 2;

        // The description sits TopDescriptionOffset below the caption's lower edge. A caption
        // centred at y 2 with height 1 has its edge at 1.5, and an offset of 0.4 puts the
        // description at 1.1.
        float targetYPos = captionElementLowerBorder - TopDescriptionOffset;

        if (withWrapDescription)
        {
            RegexOptions options = RegexOptions.None;
            // Line breaks become spaces and any run of two or more spaces collapses to one, so the
            // UI Text can wrap the description on its own.
            Regex regex = new Regex("[ ]{2,}", options);
            
            string newLineDeletedText = this._element.Flavor.Replace(System.Environment.NewLine, " ");
            newLineDeletedText = regex.Replace(newLineDeletedText, " ");

            Transform description = transform.FindChild("Description");
            description.transform.position = new Vector2(0, targetYPos);
            Text text = description.transform.FindChild("Panel/Text").GetComponent<Text>();
            text.text = newLineDeletedText;
        }
        else
        {
            // Get element description
            caption = transform.FindChild("Description").GetComponent<TextMesh>();
            caption.text = this._element.Flavor;
        
            caption.transform.position = new Vector2(0, targetYPos);
        }

        // Update group container for element
        Transform parentForGroup = transform.FindChild("Group");
        // Each call builds a new tile under the Group child, at scale 0.5 with no margin.
        GroupElementLayout layout = new GroupElementLayout(0.5f, 0f ,1);
        GroupElementController groupController = GroupElementController.Create (parentForGroup, this._element.Group, layout);
        groupController.MakeVisible ();
        groupController.ChangeState(GroupElementState.resultElement);
        
        // Every renderer of the tile moves to the Group Front layer at order 0, then the image and
        // text are raised to order 5 so they draw over the background.
        Renderer[] childRenderes = groupController.GetComponentsInChildren<Renderer>();
        
        foreach(var renderer in childRenderes)
        {
            renderer.sortingLayerName = "Group Front";
            renderer.sortingOrder = 0; // bg
        }
        
        groupController.transform.FindChild("Image").GetComponent<Renderer>().sortingOrder = 5;
        groupController.transform.FindChild("Text").GetComponent<Renderer>().sortingOrder = 5;
    }

    private void OnTouchDown()
    {
        // Resetting lastOffsetX makes the first slide value equal to the offset from the touch
        // start.
        lastOffsetX = 0;
        touchStartPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        dragging = true;
    }

    private void OnTouchUp()
    {
        dragging = false;
        // Total offset from the touch start; the per-frame slide values add up to the last offset
        // that Update saw.
        var newPosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - touchStartPosition;
        
        if (OnElementSlideFinished != null)
        {
            OnElementSlideFinished(newPosition.x);
        }
    }

    private Vector2 touchStartPosition;
    private bool dragging;

    private void Update()
    {
        if (dragging)
        {
            var newPosition = (Vector2) Camera.main.ScreenToWorldPoint(Input.mousePosition) - touchStartPosition;
            
            if (OnElementSlide != null)
            {
                // Sends the change since the last frame: pointer offsets of 0.2 then 0.5 give
                // slide values of 0.2 then 0.3.
                OnElementSlide(newPosition.x - lastOffsetX);
            }
            
            lastOffsetX = newPosition.x;
        }
    }
}
