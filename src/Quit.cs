/*
 * Quits the application on click or when Escape is pressed.
 */
using UnityEngine;

public class Quit : MonoBehaviour {
	
	void OnClick()
	{
		Application.Quit();
	}

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
			Application.Quit();
	}
}
