using UnityEngine;

/// <summary>
/// This class allows to control line center in nation screen.
/// </summary>
public class LineCenterController : MonoBehaviour
{
    public void Show()
    {
        var spriteRenderer = this.GetComponent<SpriteRenderer>();
        spriteRenderer.enabled = true;
    }

    public void Hide()
    {
        var spriteRenderer = this.GetComponent<SpriteRenderer>();
        spriteRenderer.enabled = false;
    }

    /// <summary>
    /// Starts hidden until Show is called.
    /// </summary>
    private void Awake()
    {
        this.Hide();
    }

    // Update is called once per frame
    void Update () 
    {
    }
}
