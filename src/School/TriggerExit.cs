/*
 * When any collider enters this trigger, this takes control of the main character, marks the
 * school escape in scene state, plays the exit line and walks the character toward `farWaypoint`.
 * It then fades in `overlay` with a caption, holds for three seconds and loads "Map".
 */
using UnityEngine;
using System.Collections;

namespace School {
	
	public class TriggerExit : MonoBehaviour {
		public	CSWaypoint	farWaypoint;
		public	CSOverlayUI	overlay;
		
		IEnumerator OnTriggerEnter(Collider collider) {
			CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
			
			while(!scene.mainCharacter.TryAllocateControl())
				yield return null;
			
			// The escape flag is defined before the conversation and the scene load.
			scene.state.Define("School@EscapedFromSchool", "1");
							
			yield return scene.conversationUI.Play("ExitFromSchool", this.gameObject);
			
			// Not awaited, so the character keeps walking while the overlay fades in over two
			// seconds.
			scene.mainCharacter.MoveTo(farWaypoint);
			
			yield return overlay.TransitionIn(2.0f);
			overlay.SetText("After a good night's sleep ...");
			float t = 0.0f;
			while(t < 3.0f) {
				t += Time.deltaTime;
				yield return null;
			}
						
			yield return scene.LoadNewScene("Map");
		}
	}

	
}
