using UnityEngine;

public class GlowController : MonoBehaviour {

    private Animator animator;

    /// <summary>
    /// Call only after Start, which fetches the animator.
    /// </summary>
    public void GlowOneTime()
    {
        animator.SetTrigger("ShowGlow");
    }

	// Use this for initialization
	void Start ()
	{
	    animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
