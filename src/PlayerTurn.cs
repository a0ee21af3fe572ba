/*
 * Plays a turn-change banner: a backdrop grows to full height, the player's name slides in from
 * the left, pauses, slides out to the right, and the backdrop shrinks away. An input-blocking
 * object stays active for the whole sequence.
 */
using UnityEngine;
using System.Collections;

public class PlayerTurn : MonoBehaviour {

    public UISprite backdrop;
	public float backdropTime;
	public float slideTime;
	public float pauseDelay;
	public UILabel turnLabel;
	public Transform textGroup;
	public GameObject disableInput;
    private bool finishedDisplaying;

	// Use this for initialization
	void Start ()
	{
        backdrop.enabled = false;
		textGroup.gameObject.SetActiveRecursively(false);
		disableInput.active = false;
	}

	public void DoTurn(Player p)
	{
		StartCoroutine(TurnAnim(p));
	}

	private IEnumerator TurnAnim(Player p)
	{
		// Activated first and cleared only at the very end, so clicks are blocked until the banner
		// finishes.
		disableInput.active = true;
		backdrop.enabled = true;
		// Starts as a thin strip and tweens to full height over backdropTime.
		backdrop.transform.localScale = new Vector3(1120, .01f, 1);
		TweenScale.Begin(backdrop.gameObject, backdropTime, new Vector3(1120, 80, 1));
		yield return new WaitForSeconds(backdropTime);

		turnLabel.text = p.name + "'s";
		turnLabel.color = p.color;
		textGroup.gameObject.SetActiveRecursively(true);
		textGroup.transform.localPosition = new Vector3(-600, 0, 0);
		TweenPosition.Begin(textGroup.gameObject, slideTime, Vector3.zero);
		yield return new WaitForSeconds(slideTime + pauseDelay);

		TweenPosition.Begin(textGroup.gameObject, slideTime, new Vector3(700, 0, 0));
		yield return new WaitForSeconds(slideTime);

		TweenScale.Begin(backdrop.gameObject, backdropTime, new Vector3(1120, .001f, 1));
		yield return new WaitForSeconds(backdropTime);

		backdrop.enabled = false;
		disableInput.active = false;
	}
}
