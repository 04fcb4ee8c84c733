/*
 * Drives one element tile: it shows an Element's picture and caption, tells a tap from a drag, and
 * reports taps, drag starts and drops through its events. OnTouchDown records a press, and Update
 * turns it into a drag once the pointer moves far enough. OnTouchUp raycasts for a drop target,
 * and OnTouchRelease reports a click only when no drag happened. The tile also picks its border
 * from the game's combination data, switches sorting and rendering layers, and plays the animator
 * triggers and tweens for hiding, wrong answers and the combination flight.
 */
using System;
using System.Collections.Generic;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;
using ru.cyvomex.tanks.achievement;
using DG.Tweening;
using UnityEngine;

public delegate void SelectElementHandler(ElementController elementController);
public delegate void EndDraggingHandler(ElementController dragged, ElementController dropTarget);
public delegate void ReactionEndHandler();
public delegate void StartDraggingHandler(ElementController elementController);

public class ElementController : MonoBehaviour
{
    /// <summary>
    /// Threshold in world units for the offset computed in Update; because that offset already
    /// carries z = -5, planar movement must exceed about 6.24 units (sqrt(64 - 25)) before a drag
    /// starts.
    /// </summary>
    private const float DRAGGING_SNAP = 8;
    /// <summary>
    /// Base scale multiplied by RelativeScale every frame in Update.
    /// </summary>
    private const float initialScale = 0.8f;
    private Element element;

    public event SelectElementHandler OnClick;
    public event ReactionEndHandler OnReactionEnd;
    public event StartDraggingHandler OnStartDragging;
    public event EndDraggingHandler OnEndDragging;

    private bool _selected = false;
    /// <summary>
    /// Border feature flags copied in SetElement; updateBorder and EnableDuplicateBorder read them,
    /// so they only take effect after SetElement.
    /// </summary>
    private bool enabledBorderNoReaction;
    private bool enabledBorderLastElement;
    private bool enabledBorderNoDuplicates;
    
    
   
    /// <summary>
    /// Starts at 0, so Update draws the tile at zero size until this is raised; for example 0.5
    /// gives a scale of 0.4.
    /// </summary>
    public float RelativeScale = 0;
    public Vector2 reactionAnimParameter;
    private Animator animator;
    /// <summary>
    /// Callback stored by Hide and run from MakeHidden; it is not cleared after running.
    /// </summary>
    private Action onHideEvent;
    private ElementBorderController elementBorderController;
    
    /// <summary>
    /// Set by the container that instantiates this tile; the combination code compares its Side to
    /// tell which region the tile came from.
    /// </summary>
    public ElementsContainerController ElementsContainer;
    
    public Element Element
    {
        get
        {
            return element;
        }
    }

    public bool Selected 
    { 
        get 
        {
            return _selected;
        }
        // Setting the value also pushes it to the animator's Selected bool.
        set 
        {
            _selected = value;   
            updateActiveState();
        }
    }
    
    
    #region Touches
    private Vector2 touchStartPosition;
    private bool isTouchStarted = false;
    /// <summary>
    /// Captured in OnTouchDown with z forced to 0; Update adds the drag offset to it each frame,
    /// and RevertElementToStartPosition tweens back to it.
    /// </summary>
    private Vector3 elementStartPosition;
    /// <summary>
    /// Stays true after release until the next OnTouchDown, which is what lets OnTouchRelease skip
    /// the click after a drag.
    /// </summary>
    private bool wasDragged;
    #endregion
    
    
    #region Initialization

    void Awake()
    {
        
        elementBorderController = transform.FindChild("Border").GetComponent<ElementBorderController>();

        isTouchStarted = false;
        animator = GetComponent<Animator>();
        RelativeScale = 0;
    }


    public void MakeHidden()
    {
        gameObject.layer = LayerMask.NameToLayer("Hidden");
        // Iterating a Transform visits direct children only, so the nested Canvas and Text objects
        // are switched explicitly below.
        foreach (Transform child in transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("Hidden");
        }
        transform.FindChild("Back/Canvas").gameObject.layer = LayerMask.NameToLayer("Hidden");
        transform.FindChild("Back/Canvas/Text").gameObject.layer = LayerMask.NameToLayer("Hidden");

        // Runs the callback passed to Hide, so it fires when this method is called rather than
        // when the Hide trigger is set.
        if (onHideEvent != null)
            onHideEvent();

    }

    public void MakeVisible()
    {
        gameObject.layer = LayerMask.NameToLayer("Default");
		foreach (Transform child in transform)
		{
			child.gameObject.layer = LayerMask.NameToLayer("Default");
		}
        transform.FindChild("Back/Canvas").gameObject.layer = LayerMask.NameToLayer("Default");
        transform.FindChild("Back/Canvas/Text").gameObject.layer = LayerMask.NameToLayer("Default");
    }
    
    public void Hide(Action callback = null)
    {
        animator.SetTrigger("Hide");
        onHideEvent = callback;
    }
    
    public void Show()
    {
        animator.SetTrigger("Show");
    }

    void Update()
    {
        float scale = initialScale * RelativeScale;
        transform.localScale = new Vector2(scale, scale);

        // Dragging is suppressed while a combination runs, because RunElementCombination sets
        // isDisableSelectedElement.
        if (isTouchStarted && !GameData.Instance.ActiveGame.isDisableSelectedElement)
        {
            Vector3 offset = (Vector2) Camera.main.ScreenToWorldPoint(Input.mousePosition) - touchStartPosition;
            // Setting z before the magnitude check makes z part of the snap distance, and it also
            // places the dragged tile at z -5 against the z-0 start position.
            offset.z = -5;

            if (!wasDragged)
            {
                // The snap is checked until it first passes; after that the tile follows the
                // pointer on every frame until release.
                if (offset.magnitude > DRAGGING_SNAP)
                {
                    wasDragged = true;
                    Selected = true;
                    BringToFront();
                    if (OnStartDragging != null)
                        OnStartDragging(this);
                }
            }

            if (wasDragged)
            {
                transform.position = elementStartPosition + offset;
            }
        }
    }
	
	private void updateActiveState()
	{
		Animator animator = GetComponent<Animator>();
		animator.SetBool("Selected", _selected);
	}

    /// <summary>
    /// Tracks a press only on a real element, when no DOTween tween runs on this transform, the
    /// tutorial is complete and no combination animation is in progress; otherwise the press is
    /// ignored and Update never starts a drag.
    /// </summary>
    private void OnTouchDown()
    {
        if (Element == null)
            return;
        
        if(DOTween.IsTweening(transform))
		    return;

        if (!GameData.CheckTutorialCompleted())
            return;
        
	    if(GameHolderController.AnimationInProgress)
            return;
        
        touchStartPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        elementStartPosition = new Vector2(transform.position.x, transform.position.y);
        isTouchStarted = true;
        wasDragged = false;
    }


    private void OnTouchUp()
    {
        // Tracking is cleared first so Update stops moving the tile even when the animation guard
        // below returns early.
        isTouchStarted = false;
	    
	    if(GameHolderController.AnimationInProgress)
            return;
        
        if (wasDragged)
        {
            Selected = false;

            Vector2 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // A zero direction makes the cast report every collider under the release point,
            // including this tile's own.
            var hits = Physics2D.RaycastAll(touch, Vector2.zero);

            ElementController target = null;
            if (hits.Length > 0)
            {
                // The first collider other than this tile decides; if it has no ElementController,
                // target stays null and the tile is treated as dropped on nothing.
                foreach (var hit in hits)
                {
                    if (hit.collider.gameObject == gameObject)
                        continue;
                    target = hit.collider.GetComponent<ElementController>();
                    break;
                }
            }

            if (target != null)
            {
                if (OnEndDragging != null)
                    OnEndDragging(this, target);
            }
            else
            {
                // A drop on nothing sends the tile back here and still raises OnEndDragging with a
                // null target, so listeners can restore the selection.
                RevertElementToStartPosition();
                if (OnEndDragging != null)
                    OnEndDragging(this, null);
            }
        }
    }

    /// <summary>
    /// Fires OnClick only when the press did not become a drag.
    /// </summary>
    private void OnTouchRelease()
    {
        if (!wasDragged)
        {
            if (OnClick != null)
                OnClick(this);
        }
    }

    public void RevertElementToStartPosition()
    {
        // After the 0.2 s tween the tile's renderers return to the Default sorting layer, undoing
        // the BringToFront from the drag start.
        transform.DOLocalMove(elementStartPosition, 0.2f).OnComplete(() =>
        {
            BringToBack();
        });
    }

    void onCombinationPlayed()
    {
        if (OnReactionEnd != null)
            OnReactionEnd();
    }

    public void PlayCombination(Vector3[] points, Vector2 endPoint, Action callback = null)
    {
        // Follows the waypoints for 1.3 s; the callback runs as soon as that path ends, when the
        // 0.5 s move to endPoint is only being scheduled with its 0.1 s delay, not after that move
        // finishes.
        transform.DOPath(points, 1.3f, PathType.CatmullRom, PathMode.Full3D, 10, Color.magenta)
            .SetEase(Ease.InSine)
            .OnComplete(() =>
            {
                transform.DOMove(endPoint, 0.5f).SetDelay(0.1f).SetEase(Ease.InSine);
                
                if(callback!=null)
		            callback();
	        });
    }
    
    public void PlayWrongCombination()
    {
        animator.SetTrigger("Wrong");
    }

    public void EnableDuplicateBorder(bool enabled) {
        // Red is shown only when the caller asks for it and the duplicate-border flag from
        // SetElement is on; in every other case the normal border is recomputed.
        if (enabled && enabledBorderNoDuplicates) {
            elementBorderController.ChangeBorder(ElementBorderType.SolidRed);
        } else {
            updateBorder();
        }
    }
    
    /// <summary>
    /// Yellow wins when the element appears in no combination and the last-element flag is on.
    /// Otherwise, with the no-reaction flag on, dashed green is chosen when at least one
    /// combination yields a new element but none of those has both components opened; for example,
    /// two such combinations whose partner elements are still closed give dashed green. Any other
    /// case clears the border.
    /// </summary>
    public void updateBorder()
    {
        ElementBorderType type = ElementBorderType.Empty;
        List<ElementCombination> combinations = GameData.Instance.GetAllCombination(Element);
       
        if (combinations.Count == 0 && enabledBorderLastElement)
        {
            type = ElementBorderType.SolidYellow;
        }
        else if (enabledBorderNoReaction)
        {
            bool hasReaction = false;
            var newCombinations = new List<ElementCombination>();
            foreach (var combination in combinations)
            {
                if(combination.HasNewElement())
                    newCombinations.Add(combination);
            }
            
            foreach (var combination in newCombinations)
            {
                if (combination.componentA.IsOpen() && combination.componentB.IsOpen())
                {
                    hasReaction = true;
                    break;
                }
            }

            if (newCombinations.Count > 0 && !hasReaction)
            {
                type = ElementBorderType.DashedGreen;
            }
        }
        
        elementBorderController.ChangeBorder(type);
    }

    public void SetElement(Element newElement, bool borderNoReaction = false, bool borderLastElement = false, bool borderNoDuplicates = false)
    {
        element = newElement;
        // The flags are stored before updateBorder runs below, because it reads them.
        enabledBorderNoReaction = borderNoReaction ;
        enabledBorderLastElement = borderLastElement;
        enabledBorderNoDuplicates = borderNoDuplicates;
        
        Sprite sprite;

        GameObject image = transform.FindChild("Image").gameObject;
        SpriteRenderer imageRenderer = image.GetComponent<SpriteRenderer>();
        

        UnityEngine.UI.Text textComponent = transform.Find("Back/Canvas/Text").GetComponent<UnityEngine.UI.Text>();

        if (element != null)
        {
            // Looks up a sprite by name; ElementsContainerController.Generate loads these pictures
            // before it creates any tiles.
            sprite = ImagesController.Instance.GetSpriteByName(element.PictureName);

            // Fits the sprite into a 30 by 24 box and keeps its aspect ratio: bounds of 60 by 30
            // give scaleX 0.5 and scaleY 0.8, so 0.5 is used and the picture ends up 30 by 15.
            Vector2 spriteSize = new Vector2(30, 24);
            float scaleY = spriteSize.y / sprite.bounds.size.y;
            float scaleX = spriteSize.x / sprite.bounds.size.x;
            float scale = Mathf.Min(scaleX, scaleY);
            textComponent.text = element.Caption;
            updateBorder();
            image.transform.localScale = new Vector2(scale, scale);
        }
        else
        {
            // A null element is a placeholder slot: it gets a generic picture, no caption, no back
            // or frame and no border.
            sprite = ImagesController.Instance.GetSpriteFromSheet("newui", "unknown_element");
            textComponent.text = string.Empty;
	        SpriteRenderer back = transform.FindChild("Back").GetComponent<SpriteRenderer>();
	        SpriteRenderer frame = this.transform.FindChild("Frame").GetComponent<SpriteRenderer>();
	        back.enabled = false;
	        frame.enabled = false;
            elementBorderController.ChangeBorder(ElementBorderType.Empty);
        }

        imageRenderer.sprite = sprite;
    }

	/// <summary>
	/// Puts all four renderers on the Group Front sorting layer while the tile is dragged or
	/// combining; BringToBack returns them to Default.
	/// </summary>
	public void BringToFront()
	{
        transform.FindChild("Back").GetComponent<SpriteRenderer>().sortingLayerName = "Group Front";
		transform.FindChild("Back/Canvas").GetComponent<Canvas>().sortingLayerName = "Group Front";
		this.transform.FindChild("Frame").GetComponent<SpriteRenderer>().sortingLayerName = "Group Front";
		this.transform.FindChild("Image").GetComponent<SpriteRenderer>().sortingLayerName = "Group Front";
	}

	private void BringToBack()
	{
        transform.FindChild("Back").GetComponent<SpriteRenderer>().sortingLayerName = "Default";
		transform.FindChild("Back/Canvas").GetComponent<Canvas>().sortingLayerName = "Default";
		this.transform.FindChild("Frame").GetComponent<SpriteRenderer>().sortingLayerName = "Default";
		this.transform.FindChild("Image").GetComponent<SpriteRenderer>().sortingLayerName = "Default";
	}

	public override string ToString()
	{
		string elementName = Element != null ? Element.Caption : "no";
		return "ElementController element " + elementName;
	}
    #endregion

}
