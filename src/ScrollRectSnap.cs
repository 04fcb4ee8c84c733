/*
 * Pages a ScrollRect by tweening its horizontal normalized position toward a zero-based index kept
 * within the page count, raising one event when the index changes and one when the tween ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public delegate void ScrollRectSnapHandler();

/// <summary>
/// Pages the ScrollRect of this object horizontally, one screen a page; pages count from 1.
/// </summary>
public class ScrollRectSnap : MonoBehaviour
{
    public int screens = 1;

    public event ScrollRectSnapHandler handleEndMove = delegate { };
    public event ScrollRectSnapHandler handleChangeIndex = delegate { };

    private int index;

    public void NextPage()
    {
        MoveTo(index + 1);
    }

    public void PrevPage()
    {
        MoveTo(index - 1);
    }

    public bool IsEndPrev()
    {
        return index <= 0;
    }

    public bool IsEndNext()
    {
        return index >= screens - 1;
    }

    public int GetCurrentPage()
    {
        return index + 1;
    }

    private void MoveTo(int page)
    {
        // Clamped to 0..screens-1; with screens at 0 or less the Max still gives 0.
        page = System.Math.Max(System.Math.Min(page, screens - 1), 0);
        if (page != index)
        {
            index = page;
            // This event fires only on a real change, but the tween and handleEndMove still run at
            // either end.
            handleChangeIndex();
        }
        ScrollRect scroll = GetComponent<ScrollRect>();
        // With 5 screens and index 2 the target is 0.5; a single screen gives 0 and avoids
        // dividing by zero.
        float target = screens > 1 ? (float)index / (screens - 1) : 0;
        DOTween.To(x => scroll.horizontalNormalizedPosition = x, scroll.horizontalNormalizedPosition, target, 0.3f)
            .OnComplete(() => handleEndMove());
    }
}
