/*
 * Draws a beam between two grid cells as a two-point line at a fixed height, and scrolls its
 * texture each frame.
 */
using UnityEngine;

public class Beam : MonoBehaviour {
	public const float HEIGHT = 0.5f;
	LineRenderer line;
	public float xSpeed;
	public float ySpeed;
	
	void Awake () {
		line = GetComponent<LineRenderer>();
	}
	
	void Update () {
		if (line) {
			// renderer.material gives this renderer its own material instance, so the scroll does
			// not change other objects that share the material.
			Vector2 off = renderer.material.GetTextureOffset("_MainTex");
			off.x += xSpeed*Time.deltaTime;
			off.y += ySpeed*Time.deltaTime;
			renderer.material.SetTextureOffset("_MainTex", off);
		}
	}
	
	public void FireAnim(int sx, int sy, int fx, int fy, float swidth, float fwidth) {
		// FireAnim fetches the LineRenderer itself when line is still null.
		if (line==null) { line = GetComponent<LineRenderer>(); }
		line.SetWidth(swidth, fwidth);
		// Grid x and y become world x and z.
		line.SetPosition(0, new Vector3(sx, HEIGHT, sy));
		line.SetPosition(1, new Vector3(fx, HEIGHT, fy));
	}
}
