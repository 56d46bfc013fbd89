/*
 * Each frame, turns this object 0.1 degrees around HeliCopterTarget about world up.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
	GameObject Target;

	void Start () 
	{
		Target = GameObject.Find ("HeliCopterTarget");
	}

	void Update () 
	{
		transform.RotateAround (Target.transform.position, Vector3.up, 0.1f);	
	}
}
