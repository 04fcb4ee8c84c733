/*
 * Builds and manages the element tiles of one group on one side of the screen. Generate loads the
 * pictures of the group's opened elements and then creates one tile per group element, with opened
 * elements in the first slots and placeholders in the rest. The container re-raises tile clicks,
 * drag starts and drops through its own events. It can also select one tile, show all tiles, or
 * hide and destroy them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine;

public enum ElementBorderType
{
	Empty,
	SolidYellow,
	SolidRed,
	DashedGreen
}

public enum RegionSide
{
	Right,
	Left
}

public delegate void ElementsContainerClickedHandler();

public class ElementsContainerController : MonoBehaviour {

    private const float elementScale = 0.47f;

    public event SelectElementHandler OnSelectElement;
    public event EndDraggingHandler OnEndDragging;
    public event StartDraggingHandler OnStartDragging;

    private GroupElements groupElements;

    public GameObject ElementPrefab;
    public RegionSide Side;
    private Vector2 elemsCount;
    public Vector2[] ElementsPositions;
    public List<ElementController> Elements;

    public void Show()
    {
        foreach (ElementController elem in Elements)
        {
            elem.Show();
        }
    }
        
    /// <summary>
    /// Each tile is destroyed 0.5 s after its Hide trigger is set. The shared action variable is
    /// nulled on first use, so action runs at most once however many tiles report being hidden, and
    /// not at all when there are no tiles. The list is cleared at once, so the container stops
    /// tracking tiles that are still fading out.
    /// </summary>
    public void HideThenDestroy(Action action = null)
    {
        foreach (ElementController elem in Elements)
        {
            Destroy(elem.gameObject, 0.5f);
            elem.Hide(() =>
            {
                if (action != null)
                {
                    action();
                    action = null;
                }
            });
        }
        Elements.Clear();
    }


    private void selectElement(ElementController elementController)
    {
        if (OnSelectElement != null)
            OnSelectElement(elementController);
    }

    /// <summary>
    /// Selects every tile whose Element is the given instance and deselects the rest; passing null
    /// deselects all.
    /// </summary>
    public void ActivateElement(Element element = null)
    {
        foreach (ElementController elementController in Elements)
        {
            if (element != null && elementController.Element == element)
            {
                elementController.Selected = true;
            }
            else
            {
                elementController.Selected = false;
            }
        }
    }

    public float RelativeScaleFactorEachElement = 0;
    public float ParentElementOffset;


    private void generateElementObjects()
    {
	    

		
		bool borderNoReaction = GameData.Instance.BordersIsEnabled("dthd.border.noreactionnew");
		bool borderLastElement = GameData.Instance.BordersIsEnabled("dthd.border.lastelementnew");
		bool borderNoDuplicates = GameData.Instance.BordersIsEnabled("dthd.border.duplicatenew");
        
        // Opened elements fill the slots in the order they appear in the group, wherever the
        // closed ones sit.
        var openedElements = groupElements.Elements.FindAll(element=>element.IsOpen());
        
        float bonusParentOffset = 0;
        for (int elementIndex = 0;
             elementIndex < groupElements.Elements.Count;
             ++elementIndex)
        {
            // ElementsPositions needs an entry for every element of the group, opened or not,
            // since it is indexed by slot number.
            Vector2 pos = ElementsPositions[elementIndex];
            // The right side mirrors the positions by negating x; bonusParentOffset stays 0 here,
            // so y is used as given.
            Vector2 elementPosition = new Vector2(Side == RegionSide.Left ? pos.x : -1 * pos.x,
                pos.y + bonusParentOffset);


          

            GameObject instance =
                (GameObject)Instantiate(ElementPrefab, elementPosition, transform.rotation);
            // Setting parent keeps the world position, so the positions above are world
            // coordinates.
            instance.transform.parent = transform;
            ElementController elementController = instance.GetComponent<ElementController>();
            elementController.ElementsContainer = this;
            elementController.OnClick += selectElement;

            // With five group elements and two opened, slots 0 and 1 get real elements and slots 2
            // to 4 become placeholders.
            if (elementIndex < openedElements.Count)
            {
                
            
                
                elementController.SetElement(openedElements[elementIndex], borderNoReaction,
                    borderLastElement, borderNoDuplicates);
                elementController.OnEndDragging += (dragged, dropTarget) =>
                {
                    if (OnEndDragging != null)
                        OnEndDragging(dragged, dropTarget);
                };
                elementController.OnStartDragging += dragged =>
                {
                    if (OnStartDragging != null)
                        OnStartDragging(dragged);
                };
            }
            else
            {
                // Placeholders subscribe only to OnClick; their OnTouchDown ignores presses, so
                // they never start a drag.
                elementController.SetElement(newElement: null);
            }
            
            
            Elements.Add(elementController);
        }
    }

    public void Generate(RegionSide side, GroupElements group)
    {
        groupElements = group;
        Side = side;
        List<string> pictureNames = new List<string>();

        foreach (Element element in group.Elements)
        {
            if(!element.IsOpen())
                continue;
            pictureNames.Add(element.PictureName);
        }
        
        // Pictures are loaded before the tiles are created because SetElement looks sprites up by
        // name.
        ImagesController.Instance.LoadSyncImagesFromBundle(pictureNames);
        generateElementObjects();
    }

    void Awake()
    {
        // Created in Awake so Show, ActivateElement and Generate can walk or fill the list.
        Elements = new List<ElementController>();
    }
}
