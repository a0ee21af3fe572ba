/*
 * Shows action points as two rows of sprites: backgrounds mark the total, filled sprites tinted
 * with the given color mark the points left. SetAP redraws both rows, and UseAp hides the filled
 * sprites just above the lowered count.
 */
using UnityEngine;

public class Actions : MonoBehaviour {
	public UISprite[] apFilled;
	public UISprite[] apBackground;
	int currentAp;
	
	void Start () {
		foreach (UISprite sprite in apFilled) {
			sprite.enabled = false;
		}
		foreach (UISprite sprite in apBackground) {
			sprite.enabled = false;
		}
	}

	public void SetAP(int total, int ap, Color tint) {
		currentAp = ap;
		foreach (UISprite sprite in apFilled) {
			sprite.enabled = false;
		}
		for (int i=0; i<ap; i++) {
			apFilled[i].enabled = true;
			apFilled[i].color = tint;
		}
		for (int i=0; i<apBackground.Length; i++) {
			apBackground[i].enabled = (i<total);
		}
	}
	
	public void UseAp(int amount) {
		currentAp -= amount;
		// The loop starts at the new, lowered count: with currentAp 3 and amount 2, currentAp
		// becomes 1 and sprites 1 and 2 are hidden.
		for (int i=currentAp; i<amount+currentAp; i++) {
			apFilled[i].enabled = false;
		}
	}
}
