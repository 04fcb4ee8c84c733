/*
 * Shows or hides the headline through the animator's isVisible flag and fills two counters from a
 * Nation.
 */
using UnityEngine;
using ru.cyvomex.tanks;
using UnityEngine.UI;

public class GameHeadlineController : MonoBehaviour {

    public GameObject ElementCountGameObject;
    public GameObject GroupCountGameObject;
    
	public void Show()
    {

        Animator animator = GetComponent<Animator>();
        animator.SetBool("isVisible", true);


    }

    public void Hide()
    {
        Animator animator = GetComponent<Animator>();
        animator.SetBool("isVisible", false);
    }

    void Start()
    {

        
    }
    
    // Update is called once per frame
    void Update () {
        
	}

    public void UpdateCounters(Nation nation)
    {
        Text elementCountText = ElementCountGameObject.GetComponent<Text>();
        // Writes the count called with true over the count called without it; values 12 and 40
        // produce 12/40.
        elementCountText.text = nation.GetElementsCount(true) + "/" + nation.GetElementsCount();

        Text groupCountText = GroupCountGameObject.GetComponent<Text>();
        groupCountText.text = nation.GetGroupsCount(true) + "/" + nation.GetGroupsCount();
    }
}
