/*
 * Clicking this object enables the assigned UI panel to show instructions.
 */
using UnityEngine;

public class Instructions : MonoBehaviour {
	public UIPanel panel;

	public void ShowInstructions ()
	{
		panel.enabled = true;
		Debug.Log ("hey");
	}
	void OnClick()
	{
		ShowInstructions ();
	}
}
