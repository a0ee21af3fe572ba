/*
 * Destroys its own game object once its particle system has no live particles left.
 */
using UnityEngine;

public class CleanUpParticles : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
		if (!particleSystem.IsAlive()) {
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
