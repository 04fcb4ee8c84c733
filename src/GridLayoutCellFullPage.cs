/*
 * Sizes the cells of the child grid to this object's full rect, once at Start, so a 1080×1920
 * panel gets 1080×1920 cells.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridLayoutCellFullPage : MonoBehaviour
{
    GridLayoutGroup grid;
    RectTransform rectParent;
    RectTransform rectCanvas;
    void Start()
    {
        this.rectParent = GetComponent<RectTransform>();
        this.grid = this.transform.GetComponentInChildren<GridLayoutGroup>();
        UpdateSize();
    }
    
    void UpdateSize()
    {
        Vector2 size = new Vector3(rectParent.rect.width, rectParent.rect.height);
        this.grid.cellSize = size;
    }
    
    // Update is called once per frame
    void Update()
    {
    
    }
}
