/*
 * Hides the particle object by deactivating it whenever OnFinish is called.
 */
using UnityEngine;

public class THit_Particle : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnFinish () {
		gameObject.SetActive (false);
	}
}
