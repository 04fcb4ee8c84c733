/*
 * Tutorial popup view: SetText fills the Panel/Text child, Show fires the Animator's Show trigger
 * now or after a delay, and HideThenDestroy plays Hide and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.cyvomex.tanks.audio;

public class TutorialDialogController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetText(string text) {
		Text textField = base.transform.FindChild("Panel/Text").GetComponent<Text>();
		textField.text = text;
	}

	public void Show() {
		Animator animator = GetComponent<Animator>();
		animator.SetTrigger("Show");
	}

	public void Show(float delay) {
		Invoke("Show", delay);
	}

	public void HideThenDestroy() {
		// Cancels a pending delayed Show so that a popup hidden early does not appear again.
		CancelInvoke("Show");
		Animator animator = GetComponent<Animator>();
		animator.SetTrigger("Hide");
		Destroy(this.gameObject, 1);
	}

	public void PlayArrowSfx() {
		AudioFxSound.Instance.Play("Tank_Masters_13");
	}

}
