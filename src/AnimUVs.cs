/*
 * Scrolls the main texture offset of optionalMat, or else the renderer's shared material, by dir
 * times speed per second.
 */
using UnityEngine;

public class AnimUVs : MonoBehaviour {
	public float speed;
	public Vector2 dir;
	public Material optionalMat;
	
	void Start () {
	
	}
	
	void Update () {
		if (optionalMat) {
			optionalMat.mainTextureOffset += dir*speed*Time.deltaTime;		
		} else {
			renderer.sharedMaterial.mainTextureOffset += dir*speed*Time.deltaTime;
		}
	}
}
