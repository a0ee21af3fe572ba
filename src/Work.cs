/*
 * Toggles the instructions object's active state on each click.
 */
using UnityEngine;

public class Work : MonoBehaviour {
	public GameObject Instructions;
	
	void OnClick () {
		Debug.Log ("wtf");
		Instructions.SetActiveRecursively (!Instructions.active);
	}
}
