/*
 * Spins the object every frame about axis, in local or world space, scaled by frame time.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	public Vector3 axis;
	public bool local;
	public float speed;
	
	void Update()
	{
		if(local)
			transform.RotateAroundLocal(axis, speed*Time.deltaTime);	
		else
			transform.RotateAround(axis, speed*Time.deltaTime);	
	}
    
}
