/*
 * A MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class OnIntro : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
