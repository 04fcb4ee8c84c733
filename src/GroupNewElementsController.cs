/*
 * Shows or hides a sprite together with its child "Num" text, which SetValueAndShow fills with a
 * count before making both visible.
 */
using UnityEngine;

public class GroupNewElementsController : MonoBehaviour {

	private SpriteRenderer spriteRenderer;
	private TextMesh text;

	public void Hide()
	{
		spriteRenderer.enabled = false;
		text.renderer.enabled = false;
	}

	public void Show()
	{
		spriteRenderer.enabled = true;
		text.renderer.enabled = true;
	}

	public void SetValueAndShow(int count)
	{
		this.text.text = count.ToString ();
		this.Show ();
	}
	// Use this for initialization
	void Awake () {
		this.spriteRenderer = GetComponent<SpriteRenderer>();
		// Awake must find the child named Num, because Hide and Show use both fields.
		this.text = transform.FindChild ("Num").GetComponent<TextMesh> ();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
