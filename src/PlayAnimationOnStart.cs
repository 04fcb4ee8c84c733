/*
 * Plays the attached Animation component's default clip at Start.
 */
using UnityEngine;

public class PlayAnimationOnStart : MonoBehaviour
{

	void Start ()
	  {
			animation.Play();
		}
	

		void Update ()
		{
	}
}
