// The host's scenes: what the Unity player would load. A scene is a method that creates the root
// objects the game finds by name or by Instance; no scene files exist.
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine;

public static class Player
{
	// Registers the stand-in servers and the scenes, then loads the start scene.
	public static void Boot ()
	{
		Servers.StandIns.RegisterAll ();
		Engine.Scenes ["MainScene"] = MainScene;
		Engine.Scenes ["PromoScene2"] = MainScene;
		new GameObject ("Startup").AddComponent<StartupController> ();
	}

	// Both scene names build the same roots: the game itself picks main menu or promo screen.
	public static void MainScene ()
	{
		GameObject canvas = new GameObject ("Canvas", typeof(RectTransform), typeof(Canvas));
		((RectTransform)canvas.transform).sizeDelta = new Vector2 (Screen.width, Screen.height);

		GameObject camera = new GameObject ("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3 (0, 0, -10);
		Camera cam = camera.AddComponent<Camera> ();
		cam.orthographicSize = 50;
		cam.cullingMask = ~(1 << LayerMask.NameToLayer ("Hidden"));

		new GameObject ("GameData").AddComponent<GameData> ();
		new GameObject ("ImagesController").AddComponent<ImagesController> ();
		new GameObject ("SceneController").AddComponent<SceneController> ();
		new GameObject ("Server").AddComponent<Server> ();

		GameObject music = new GameObject ("AudioFxMusic");
		AudioSource source = music.AddComponent<AudioSource> ();
		source.clip = Resources.Load<AudioClip> ("Audio/Music/theme");
		source.loop = true;
		music.AddComponent<AudioFxMusic> ();
		new GameObject ("PoolAudioFxSound").AddComponent<AudioFxSound> ();

		GameObject holder = new GameObject ("GameHolder");
		Sprite (Child (holder, "Line Center", Vector3.zero)).AddComponent<LineCenterController> ();
		// The back arrows lie over the place an opened group moves to (GroupElementController).
		Sprite (Child (holder, "Back Arrow Left", new Vector3 (-62.6f, 5, -1))).AddComponent<GroupBackArrowController> ();
		Sprite (Child (holder, "Back Arrow Right", new Vector3 (62.6f, 5, -1))).AddComponent<GroupBackArrowController> ();
		holder.AddComponent<GameHolderController> ();

		GameObject wayPoints = new GameObject ("WayPoints");
		float[] points = { 0, 0, -60, 30, -30, 42, 30, 42, 60, 30, 40, -35, -40, -35, 0, 0 };
		for (int i = 0; i < 8; i++) {
			Child (wayPoints, "Point " + i, new Vector3 (points [i * 2], points [i * 2 + 1], 0));
		}
		wayPoints.AddComponent<WayPointsController> ();

		GameObject tutorial = new GameObject ("TutorialController");
		tutorial.AddComponent<ElementsBlocker> ();
		tutorial.AddComponent<TutorialController> ();

		new GameObject ("PromoControllerPro").AddComponent<PromoControllerPro> ();
		new GameObject ("VkWebViewWrapper").AddComponent<VkWebViewWrapper> ();
		new GameObject ("TwitterWebViewWrapper").AddComponent<TwitterWebViewWrapper> ();
		new GameObject ("SocialLogoutEvent").AddComponent<SocialLogoutEvent> ();
	}

	private static GameObject Child (GameObject parent, string name, Vector3 position)
	{
		GameObject go = new GameObject (name);
		go.transform.SetParent (parent.transform, false);
		go.transform.localPosition = position;
		return go;
	}

	// A sprite that starts hidden, as the scene had it.
	private static GameObject Sprite (GameObject go)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer> ();
		r.sprite = Resources.Load<Sprite> ("Images/" + go.name);
		r.enabled = false;
		return go;
	}
}
