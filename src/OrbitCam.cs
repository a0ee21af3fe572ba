using UnityEngine;

public class OrbitCam : MonoBehaviour {

	public Transform target;
	public float distance;
	public float height;
	public float offset;
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.localPosition = new Vector3(distance, height, 0);
		// Aims at the parent, raised by offset, rather than at target, which this script never
		// reads.
		transform.LookAt(transform.parent.transform.position+Vector3.up*offset);

	}


}
