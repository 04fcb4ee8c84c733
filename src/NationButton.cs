/*
 * A nation card: SetNation fills its labels and picture from a Nation and renames the object, and
 * BtnClicked raises OnClick with the button itself so listeners can read Nation.
 */
using UnityEngine;
using ru.cyvomex.tanks;
using UnityEngine.UI;
using ru.cyvomex.tanks.controller.screen;

public delegate void ClickNationHandler(NationButton button);

public class NationButton : MonoBehaviour {

	public Nation Nation; 

	public event ClickNationHandler OnClick;

	public void SetNation(Nation nation) {
		Nation = nation;

		Text elementsCount = transform.FindChild("Image/About/Elements Count").GetComponent<Text>();
		// The count for true comes first, so counts 12 and 40 read "12/40".
		elementsCount.text = nation.GetElementsCount(true).ToString() + "/" + nation.GetElementsCount(false).ToString();

		
		Text nationName = transform.FindChild("Image/About/NationName").GetComponent<Text>();
		nationName.text = nation.Caption;
		
		Sprite sprite = Resources.Load<Sprite>(nation.Picture);
		Image image = transform.FindChild("Image").GetComponent<Image>();
		image.sprite = sprite;

		name = "Nation " + nation.Id;
	}

	public void BtnClicked() {
		if (OnClick != null) OnClick(this);
	}
}
