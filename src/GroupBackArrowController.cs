using UnityEngine;

public class GroupBackArrowController : MonoBehaviour
{
    private SpriteRenderer r;
	
    private void show()
    {
        r.enabled = true;
    }

    public void Show()
    {
        // Showing waits half a second; Hide cancels any pending show, so a quick hide never leaves
        // the arrow visible.
        Invoke("show", 0.5f);
    }

    public void Hide()
    {
        CancelInvoke("show");
        r.enabled = false;
    }

    // Use this for initialization
    void Start ()
    {
        r = GetComponent<SpriteRenderer>();
    }
	
	// Update is called once per frame
	void Update () 
    {
		
    }
}
