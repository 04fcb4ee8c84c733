using UnityEngine;

public class DebugController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void ShowDialogCreateNewElement()
	{
	}

	public void ShowDialogAboutElement()
	{
	}
}
