/*
 * Paged slider of Element cards built on ScrollRectSnap. SetData spawns one card per element under
 * Content and sets the page count to the item count. It enables dragging only when there are at
 * least two items, then locates the arrows and shows each one unless the slider is at that end.
 * ScrollRectSnap's end-of-move and index-change events re-run the arrow update. GetCurrentElement
 * maps the 1-based current page back to the item list.
 */
using System;
using System.Collections.Generic;
using ru.cyvomex.tanks;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using ru.cyvomex.tanks.audio;

public class SliderElements : MonoBehaviour
{
    private ScrollRectSnap scrollRectSnap;
    private Transform m_arrowLeft;
    private Transform m_arrowRight;
    private List<Element> m_items;

    private void Awake()
    {
        scrollRectSnap = GetComponent<ScrollRectSnap>();
        // Subscribed in Awake so every later page change updates the arrows.
        scrollRectSnap.handleEndMove += UpdateArrows;
        scrollRectSnap.handleChangeIndex += UpdateArrows;
    }

    private void Start()
    {
        // Start repeats the setup; PrepareScroll does nothing while m_items is still null.
        PrepareScroll();
        PrepareArrows();
        UpdateArrows();
    }

    public void SetData(List<Element> items)
    {
        m_items = items;
        var contentTransform = transform.Find("Content");
        foreach (var element in items)
        {
            FactoryEntity.GetElementFullInfo(element, contentTransform);
        }
        PrepareScroll();
        PrepareArrows();
        UpdateArrows();
    }

    private void PrepareScroll()
    {
        if (m_items != null)
        {
            scrollRectSnap.screens = m_items.Count;

            var scroll = GetComponent<ScrollRect>();
            // With one item the ScrollRect is disabled, e.g. Count 1 gives 1 > 1, which is false.
            scroll.enabled = m_items.Count > 1;
        }
    }

    private void PrepareArrows()
    {
        m_arrowLeft = transform.FindChild("ArrowLeft");
        m_arrowRight = transform.FindChild("ArrowRight");
    }


    public void HandleSlideLeft()
    {
        scrollRectSnap.NextPage();
    }

    public void HandleSlideRight()
    {
        scrollRectSnap.PrevPage();
    }

    private void UpdateArrows()
    {
        m_arrowLeft.gameObject.SetActive(!scrollRectSnap.IsEndPrev());
        m_arrowRight.gameObject.SetActive(!scrollRectSnap.IsEndNext());
    }

    public Element GetCurrentElement()
    {
        // Pages count from 1: page 1 maps to index 0, page 3 to index 2.
        var index = scrollRectSnap.GetCurrentPage()-1;
        return Common.IndexOrDefault(m_items, index);
    }

  
    void Update () {
		
	}
}
