/*
 * Plays the end-of-game sequence. A backdrop scales open; then, for a win, the loser's and then
 * the winner's names appear in their colours with sound cues, or for a tie a tie label appears.
 * Both sequences run as coroutines and set finishedDisplaying only at their end. Until then
 * HideAll ignores calls; after that it hides every element and starts a new game through the game
 * manager.
 */
using UnityEngine;
using System.Collections;

public class WinnerManager : MonoBehaviour {
	public UISprite backdrop;
	public float backdropTime;
	public float winnerDelayTime;
	public UILabel loserLabel, winnerLabel, tieLabel;
	public UILabel playAgain;
	public Transform loserGroup, winnerGroup;
	public AudioClip victorySfx, failureSfx;
	public GameObject clickToMenu;	// empty game object with a clickable script to allow adding the board back to the scene
	/// <summary>
	/// False while an animation runs, which blocks HideAll until the result has been fully shown.
	/// </summary>
	private bool finishedDisplaying;
	
	// Use this for initialization
	void Start () {
		backdrop.enabled = false;
		winnerGroup.gameObject.SetActiveRecursively(false);
		loserGroup.gameObject.SetActiveRecursively(false);
		// Stays inactive until an animation starts, so it can only be clicked while a result is on
		// screen.
		clickToMenu.active = false;
		tieLabel.enabled = false;
		playAgain.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void DoWinning(Player winner, Player loser) {
		StartCoroutine(WinAnimation (winner, loser));
	}
	
	public void DoTie () {
		StartCoroutine (TieAnimation ());
	}
	
	private IEnumerator WinAnimation (Player winner, Player loser) {
		finishedDisplaying = false;
		clickToMenu.active = true;
		backdrop.enabled = true;
		// The backdrop starts almost flat on its vertical axis and tweens to full height over
		// backdropTime. The wait that follows uses the same duration.
		backdrop.transform.localScale = new Vector3 (1120, 0.01f, 1);
		TweenScale.Begin (backdrop.gameObject, backdropTime, new Vector3 (1120, 222, 1));
		yield return new WaitForSeconds (backdropTime);
		loserGroup.gameObject.SetActiveRecursively(true);
		loserLabel.color = loser.color;
		loserLabel.text = loser.name;
		audio.PlayOneShot (failureSfx);
		
		// The winner appears winnerDelayTime after the loser, and the play-again label appears one
		// more delay after that.
		yield return new WaitForSeconds (winnerDelayTime);
		winnerGroup.gameObject.SetActiveRecursively (true);
		winnerLabel.text = winner.name;
		winnerLabel.color = winner.color;
		audio.PlayOneShot (victorySfx);
		yield return new WaitForSeconds (winnerDelayTime);
		playAgain.enabled = true;
		finishedDisplaying = true;
	}
	
	private IEnumerator TieAnimation () {
		finishedDisplaying = false;
		clickToMenu.active = true;
		backdrop.enabled = true;
		backdrop.transform.localScale = new Vector3 (1120, 0.01f, 1);
		TweenScale.Begin (backdrop.gameObject, backdropTime, new Vector3 (1120, 222, 1));
		yield return new WaitForSeconds (backdropTime);
		tieLabel.enabled = true;
		playAgain.enabled = true;
		finishedDisplaying = true;
	}
	
	public void HideAll () {
		if (finishedDisplaying == false) { return; }
		backdrop.enabled = false;
		winnerGroup.gameObject.SetActiveRecursively(false);
		loserGroup.gameObject.SetActiveRecursively (false);
		clickToMenu.active = false;
		tieLabel.enabled = false;
		playAgain.enabled = false;
		GameManager.Instance.NewGame();
		
	}
}
