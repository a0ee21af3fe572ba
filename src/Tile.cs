/*
 * Represents one board cell. It records the ship on it, whether a path search has visited it, and
 * the path found to it, and it tints a highlight plane by path length. Clicks pass the ship and
 * tile to the game manager. Turning the highlight off resets the search state.
 */
using UnityEngine;

using System.Collections.Generic;

public class Tile : MonoBehaviour {
	public Ship ship;
	public Material normal;
	public Material highlight;
	public float[] alphaLevel;
	public bool processed;
	public List<Vector3> shortestPath;
	public Renderer higlightPlane;
	
	
	public int x {
		get {
			return Mathf.RoundToInt(transform.position.x);
		}
	}
	
	public int y {
		get {
			return Mathf.RoundToInt(transform.position.z);
		}
	}
	
	// Use this for initialization
	private void Start () {
		shortestPath = new List<Vector3>();
		processed = false;
		
		higlightPlane.material.SetColor("_Color", Color.clear);
	
	}
	
	public void Highlight(bool doit, Color c) {
		if (doit==true){
			// Only paths of 1 to alphaLevel.Length-1 steps are tinted. Empty or longer paths leave
			// the plane's colour as it was.
			if (shortestPath.Count < alphaLevel.Length && shortestPath.Count>=1) {
				float dec = 0.1f;
				// Each step darkens every channel by 0.1. A 3-step path lowers r, g and b by 0.3
				// and takes its alpha from alphaLevel[2].
				c.r -= shortestPath.Count*dec;
				c.g -= shortestPath.Count*dec;
				c.b -= shortestPath.Count*dec;
				c.a = alphaLevel[shortestPath.Count-1];
				higlightPlane.material.SetColor("_Color", c);
			}
		}
		else {
			// Clearing the path and the processed flag here resets the per-search state along with
			// the colour.
			shortestPath.Clear();
			processed = false;
			higlightPlane.material.SetColor("_Color", Color.clear);
		}
	}
	
	public void OnClick() {
		Debug.Log ("Clicked tile: " + transform.position.x + "," + transform.position.z);
		GameManager.Instance.SelectShip (ship, this);
	}
	
	private void OnDrawGizmos() {
		Gizmos.color = Color.green;	
		// Green marks processed tiles that have a path and magenta marks processed tiles without
		// one. The colour goes back to white afterwards.
		if (processed == true && shortestPath.Count>0) {
			Gizmos.DrawSphere (transform.position, 0.1f);	
		}
		Gizmos.color = Color.magenta;	
		if (processed == true && shortestPath.Count==0) {
			Gizmos.DrawSphere (transform.position, 0.1f);	
		}
		Gizmos.color = Color.white;	
	}
}
