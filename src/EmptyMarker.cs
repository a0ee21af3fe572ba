/*
 * Draws a small wire sphere at the object's position as a scene view gizmo.
 */
using UnityEngine;

public class EmptyMarker : MonoBehaviour {
	
	void OnDrawGizmos() {
	  Gizmos.DrawWireSphere ( transform.position, 0.1f );
	}
}
