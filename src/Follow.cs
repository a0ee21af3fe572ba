/*
 * Moves this object onto the target's position in LateUpdate each frame, and does nothing without
 * a target.
 */
using UnityEngine;

public class Follow : MonoBehaviour {
	public Transform target;
	
	void Start () {
	
	}
	
	void LateUpdate () {
		if (target) {
			transform.position = target.transform.position;
		}
	}
}
