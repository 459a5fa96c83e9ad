/*
 * When any collider enters this trigger, this takes control of the main character and starts it
 * walking to `farWaypoint`. It waits one second, then loads "Map".
 */
using UnityEngine;
using System.Collections;

namespace SchoolBackyardForward {
	
	public class TriggerExit : MonoBehaviour {
		public	CSWaypoint	farWaypoint;
		
		IEnumerator OnTriggerEnter(Collider collider) {
			CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
									
			while(!scene.mainCharacter.TryAllocateControl())
				yield return null;
			
			// MoveTo is not awaited, so the scene loads after one second even if the walk has not
			// finished.
			scene.mainCharacter.MoveTo(farWaypoint);
			
			float t = 0.0f;
			while(t < 1.0f) {
				t += Time.deltaTime;
				yield return null;
			}
						
			yield return scene.LoadNewScene("Map");
		}
	}

	
}
