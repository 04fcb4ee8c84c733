using UnityEngine;
using ru.cyvomex.tanks.datahelpers;

public class StartupController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Players who have completed the tutorial start on the promo scene and everyone else on
		// the main scene.
		if (GameData.CheckTutorialCompleted())
		{
			Application.LoadLevelAdditive("PromoScene2");
		}
		else
		{
			Application.LoadLevelAdditive("MainScene");
		}

		// The startup object is only needed for this choice and is removed once the scene is
		// queued.
		Destroy(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
