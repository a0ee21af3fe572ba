/*
 * Holds one ship's board state: owner, tile, remaining life and orientation. Its grid coordinates
 * come from its world position. Selection is shown by moving the whole ship hierarchy onto the
 * Ship layer, and back onto Default when it is deselected.
 */
using UnityEngine;

public class Ship : MonoBehaviour {
	public const int MAX_LIFE = 3;
	public enum Orientation {
		Vert = 0,
		Horiz
	}
	
	public Player owner;
	public Tile tile;
	public int life;
	public Orientation orientation;
	public MeshRenderer[] solidPieces;
	public MeshRenderer[] colouredPieces;
	public GameObject wings1;
	public GameObject wings2;
	public GameObject wings3;
	public Transform model;
	public float MoveSpeed;
	public float CruiseSpeed;
	public float RotateSpeed;
	
	public bool IsDisabled {
		get {
			// A ship with zero or negative life counts as disabled. Awake starts each ship at
			// MAX_LIFE.
			return life <= 0;
		}
	}
	
	public int x {
		get {
			return Mathf.RoundToInt(transform.position.x);
		}
	}
	
	public int y {
		get {
			// The board lies in the XZ plane, so world z is the grid row. A position of (2.4, 0,
			// 3.6) gives x 2 and y 4.
			return Mathf.RoundToInt(transform.position.z);
		}
	}
	
	
	// Use this for initialization
	private void Awake () {
		life = MAX_LIFE;
		orientation = Orientation.Vert;
	}
	
	public void Select(bool sel) {
		if (sel == false) { SetLayerRecursively (gameObject, LayerMask.NameToLayer ("Default")); }
		else { SetLayerRecursively (gameObject, LayerMask.NameToLayer ("Ship")); }
	}
	
	private void SetLayerRecursively(GameObject obj, int newLayer)
	{
	    if (null == obj)
	    {
	        return;
	    }
	        
	    obj.layer = newLayer;
	        
	    // Recurses through every descendant, so all child meshes take the same layer as the root.
	    foreach (Transform child in obj.transform)
	    {
	        if (null == child)
	        {
	            continue;
	        }
	        
	        SetLayerRecursively(child.gameObject, newLayer);
	    }
	}
	
}
