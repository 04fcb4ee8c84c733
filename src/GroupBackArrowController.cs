/*
 * Shows or hides a sprite: Show enables the renderer after half a second, and Hide cancels that
 * pending call and disables it at once.
 */
using UnityEngine;

public class GroupBackArrowController : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
	
    private void show()
    {
        spriteRenderer.enabled = true;
    }

    public void Show()
    {
        Invoke("show", 0.5f);
    }

    public void Hide()
    {
        CancelInvoke("show");
        spriteRenderer.enabled = false;
    }

    // Use this for initialization
    void Start ()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
	
	// Update is called once per frame
	void Update () 
    {
		
    }
}
