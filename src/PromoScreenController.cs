/*
 * Show spawns the promo plugin prefab, parents it to the shared canvas as the topmost sibling, and
 * subscribes to its handlePlay, which returns to the main menu. Hide destroys the plugin at once
 * and this screen after half a second.
 */
using UnityEngine;
using ru.cyvomex.tanks.controller.screen;

public class PromoScreenController : MonoBehaviour, IScreenController {

	public GameObject pluginPromo;
	GameObject instancePlugin;

	// Use this for initialization
	void Start () {
	
	}
	
	public void HandlePlay() {
		SceneController.Instance.ShowMainMenu();
	}

	public void Show()
	{
		instancePlugin	= (GameObject) Object.Instantiate(pluginPromo, Vector3.zero, Quaternion.identity);
		instancePlugin.transform.SetParent (SceneController.Instance.Canvas.transform, false);
		instancePlugin.transform.SetAsLastSibling ();
		PromoScreenPlugin script = instancePlugin.GetComponent<PromoScreenPlugin>();
		script.SetCorePromo(CorePromo.Instance);

		script.handlePlay	+= HandlePlay;
}
	

	public void Hide()
	{
		Object.Destroy (instancePlugin);
		Destroy(gameObject, 0.5f);
	}

	public void onHardBtnBack ()
	{
		ConfirmExitDialogCtrl.Confirm(delegate(bool confirmed) {
			
			if (confirmed) {
				Application.Quit();
			}
			
		});
	}
}
