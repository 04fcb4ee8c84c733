using UnityEngine;

/// <summary>
/// Empty host used only as a coroutine runner and as the parent of the banner views.
/// </summary>
public class PromoJBController : MonoBehaviour {

	
	// Use this for initialization
	void Start () {

	}


	
	// Update is called once per frame
	void Update () {

	}





}
