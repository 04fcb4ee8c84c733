/*
 * Swaps the sprite of a border overlay according to an ElementBorderType and hides the renderer
 * for Empty. Awake caches the SpriteRenderer, so ChangeBorder relies on Awake having run first.
 */
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine;

public class ElementBorderController : MonoBehaviour
{
    public Sprite BorderSolidYellow;
    public Sprite BorderSolidRed;
    public Sprite BorderDashedGreen;
    
    private SpriteRenderer spriteRenderer;
    
    
    public void ChangeBorder(ElementBorderType type)
    {
        // Empty only disables the renderer and keeps the last sprite, so any later non-empty type
        // re-enables it and sets a new sprite.
        if (type == ElementBorderType.Empty)
            renderer.enabled = false;
        else
        {
            renderer.enabled = true;
            // A type without a case here leaves the renderer enabled with whatever sprite it last
            // had.
            switch (type)
            {
                case ElementBorderType.DashedGreen:
                    spriteRenderer.sprite = BorderDashedGreen;
                    break;
                case ElementBorderType.SolidRed:
                    spriteRenderer.sprite = BorderSolidRed;
                    break;
                case ElementBorderType.SolidYellow:
                    spriteRenderer.sprite = BorderSolidYellow;
                    break;
            }
        }
    }
    
    // Use this for initialization
    void Awake () {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

    }
	

	// Update is called once per frame
	void Update () {
	
	}
}
