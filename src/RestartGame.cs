/*
 * A click toggles the instructions object's visibility and starts a fresh game.
 */
using UnityEngine;

public class RestartGame : MonoBehaviour {

	public GameObject Instructions;

	void OnClick () {
		Instructions.SetActiveRecursively(!Instructions.active);
		GameManager.Instance.NewGame();
	
	}
}
