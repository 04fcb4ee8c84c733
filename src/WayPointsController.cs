/*
 * Singleton, kept across scene loads, that hands out movement paths built from its child
 * transforms. Awake stores the children in order in an eight-slot array and builds three fixed
 * paths from their positions, each ending at the world origin. GetRandomPath picks one path at
 * random and retries when the pick is the same array as exceptPath.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class WayPointsController : MonoBehaviour {
	public static WayPointsController Instance{get;private set;}
	void Awake(){
		DontDestroyOnLoad (this);
		Instance = this;
		pathes = new List<Vector3[]> ();
		points = new Transform[8];
		rnd = new System.Random ();
		int i = 0;
		foreach (Transform tr in transform) {
			points[i] = tr;
			i++;
		}
		generatePathes ();

	}

	//=========================
	List<Vector3[]> pathes;
	System.Random rnd;
	private Transform[] points;

	void generatePathes(){
		pathes.Add (new Vector3[]{points[2].position,points[3].position,points[4].position,points[5].position, Vector3.zero});
		pathes.Add (new Vector3[]{points[1].position,points[6].position,points[5].position,points[2].position, Vector3.zero});
		pathes.Add (new Vector3[]{points[5].position,points[2].position,points[1].position,points[6].position, Vector3.zero});
	}
	public Vector3[] GetRandomPath(Vector3[] exceptPath = null){
		int loopLimit = 0;
		Vector3[] path;
		do{
			int index = rnd.Next(pathes.Count);
			path = pathes[index];
			loopLimit++;
			if(path != exceptPath){
				break;
			}
		}while(loopLimit < 50);
		return path;
	}
}
