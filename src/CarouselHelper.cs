/*
 * Extends ScrollRect into a snapping carousel: every LateUpdate scales each child by its
 * horizontal world distance from x = 0. Once a drag has ended and horizontal velocity drops below
 * SnapMinSpeed, the child nearest x = 0 is tweened to the middle. Awake records the content's
 * children once, so children added later are neither scaled nor snapped.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CarouselHelper : UnityEngine.UI.ScrollRect {
	/// <summary>
	/// OnEndDrag sets this and AlignElements clears it, so snapping runs once per released drag and
	/// not on every slow frame.
	/// </summary>
	private bool requiredPositionCheck = false;

	[HideInInspector]
	public Transform CenterElement;
	public float MaxOffsetVal = 100;
	public float SnapMinSpeed = 45;
	public float MinScale = 0.4f;

	private List<Transform> elements;

	public override void OnEndDrag(PointerEventData data){
		this.requiredPositionCheck = true;
		base.OnEndDrag(data);
	}

	override protected void Awake(){
		elements = new List<Transform>();
		foreach (Transform child in content) {
			if (CenterElement == null) {
				CenterElement = child;
			}
			elements.Add(child);
		}	
		base.Awake();
	}

	public void AlignElements(){
		requiredPositionCheck = false;

		float distanceToCenter = float.MaxValue;
		Transform centerElement = null;

		foreach (Transform element in elements) {
			float distance = Mathf.Abs(element.position.x);
			if (distance < distanceToCenter) {
				centerElement = element;
				distanceToCenter = distance;
			}
		}

		if (centerElement != null) {
			CenterTo(centerElement);
		}
	}
	
	public void CenterTo(Transform element){
		if (!elements.Contains(element)) {
			Debug.LogWarning("Element not found in Carousel.CenterTo");
			return ;
		}

		RectTransform lastCell = elements[elements.Count - 1].GetComponent<RectTransform>();
		float lastWidth = lastCell.offsetMin.x + lastCell.rect.width; 
		// Half of the last cell's right edge is taken as the content midpoint, so target is the
		// shift that puts the chosen cell's center on it.
		float mapCenterX = lastWidth / 2;

		RectTransform currentCell = element.GetComponent<RectTransform>();
		float currentElementCenterX = currentCell.offsetMin.x + currentCell.rect.width / 2;

		float target = mapCenterX - currentElementCenterX;

		StopMovement();
		CenterElement = element;

		// The tween drives content.anchoredPosition.x from its current value to target over 0.5
		// seconds, with a slight backward pull at the start from Ease.InBack.
		DOTween.To((x) => { 
			content.anchoredPosition = new Vector2(x, 0);
		}, content.anchoredPosition.x, target, 0.5f).SetEase(Ease.InBack);
	}

	override protected void LateUpdate(){
		foreach (Transform element in elements) {
			if (element == null) {
				continue;
			}

			// 1 - (min(maxDist, dist) / maxDist)
			float distance = Mathf.Min(MaxOffsetVal, Mathf.Abs(element.transform.position.x));
			// With MaxOffsetVal 100, an element at x = 30 gets scale 0.7, while one at x = 250 is
			// clamped to 100, gets 0 and is raised to MinScale 0.4.
			float scale = (MaxOffsetVal - distance) / MaxOffsetVal;
			scale = Mathf.Max(MinScale, scale); 
			
			element.transform.localScale = new Vector2(scale, scale);
		}

		if (Mathf.Abs(velocity.x) < SnapMinSpeed) {
			if (requiredPositionCheck) {
				AlignElements();
			}
		}
		base.LateUpdate();
	}
}
