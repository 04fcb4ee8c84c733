/*
 * Fills a tip button's caption, description and counter badge, each found by a fixed child path
 * under "Panel/Button Main". UpdateCounter needs the Count object that Awake caches, so it works
 * only after Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.cyvomex.tanks;

public class ButtonTipController : MonoBehaviour {
	GameObject countGameObject;

	TipType	type;
	public TipType Type {
		get {
			return this.type;
		}
		set {
			type = value;
			updateType();
		}
	}

	public void SetCaption(string val){
		Text text = transform.FindChild("Panel/Button Main/Caption").gameObject.GetComponent<Text>();
		text.text = val;
	}

	public void SetDescription(string val) {
		Text text = transform.FindChild("Panel/Button Main/Description").gameObject.GetComponent<Text>();
		text.text = val;
	}
	
	/// <summary>
	/// A counter of zero or less hides the Count object and its Image, but the number is still
	/// written into the hidden text.
	/// </summary>
	public void UpdateCounter(int val) {
		countGameObject.SetActive(val > 0);
		Image image = transform.FindChild("Panel/Button Main/Count").GetComponent<Image>();
		image.enabled = val > 0;
		
		Text text = countGameObject.transform.FindChild("Text").GetComponent<Text>();
		text.text = val.ToString();
	}

	void updateType() {
	}
	
	void Awake()
	{
		countGameObject = transform.FindChild("Panel/Button Main/Count").gameObject;
	}

	void Update () {
	
	}
}
