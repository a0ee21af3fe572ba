/*
 * Shows a Feedback button that opens the LumosFeedback dialog when clicked.
 */
using UnityEngine;

public class Feedback : MonoBehaviour {
	
	void Start () {
	
	}
	
	void OnGUI () {
		if (GUILayout.Button("Feedback")) {
			LumosFeedback.ShowDialog();
		}
	}
}
