/*
 * Runs the station's two-leaf sliding exit door. On Use, the main character walks to location, the
 * leaves slide apart, the character heads for inLocation, and after one more second the "Map"
 * scene loads. Open and Close are public coroutines that PoliceWomanInteract also calls. They run
 * on whichever object calls StartCoroutine on them.
 */
using UnityEngine;
using System.Collections;

namespace PoliceStation
{
	public class MainDoorInteract: CSInteractableObject {
		public CSWaypoint location;
		public CSWaypoint inLocation;

		public GameObject leftDoor;
		public GameObject rightDoor;
		
		/// <summary>
		/// Only Use is offered. Any other action reaching PerformAction plays the "Unknown"
		/// conversation.
		/// </summary>
		public override CSInteractableActions GetAvailableActions(){
			return CSInteractableActions.Use;
		}
		
		/// <summary>
		/// Both start points are read when the coroutine begins, so the slide is relative to where
		/// the leaves are now. For example, at t = 0.5 the left leaf sits 0.5 units toward -x from
		/// its start. Close moves each leaf the same unit back the other way.
		/// </summary>
		public IEnumerator Open(){
			float t = 0;
			Vector3 lp = leftDoor.transform.position;
			Vector3 lfp = leftDoor.transform.position + new Vector3(-1,0,0);
			Vector3 rp = rightDoor.transform.position;
			Vector3 rfp = rightDoor.transform.position + new Vector3(1,0,0);
			while(t < 1){
				leftDoor.transform.position = (1-t) * lp + t * lfp;
				rightDoor.transform.position = (1-t) * rp + t * rfp;
				t += Time.deltaTime;
				yield return null;
			}
		}
		
		public IEnumerator Close(){
			float t = 0;
			Vector3 lp = leftDoor.transform.position;
			Vector3 lfp = leftDoor.transform.position + new Vector3(1,0,0);
			Vector3 rp = rightDoor.transform.position;
			Vector3 rfp = rightDoor.transform.position + new Vector3(-1,0,0);
			while(t < 1){
				leftDoor.transform.position = (1-t) * lp + t * lfp;
				rightDoor.transform.position = (1-t) * rp + t * rfp;
				t += Time.deltaTime;
				yield return null;
			}
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other){
			if(action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return StartCoroutine(Open());
				// Not yielded, so the one-second wait below is counted from here and is not tied
				// to the walk finishing.
				mainCharacter.MoveTo(inLocation);
				float t = 0;
				while(t < 1.0){
					t += Time.deltaTime;
					yield return null;
				}
				yield return scene.LoadNewScene("Map");
			}
			else{
				yield return conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
