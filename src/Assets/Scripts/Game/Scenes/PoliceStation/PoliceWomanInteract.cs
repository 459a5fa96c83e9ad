/*
 * Runs the police officer, whose talk can turn into a scripted scene. If
 * "PoliceStation@MorobirGetsInvolved" is defined after "PoliceWoman/Talk", she slaps the main
 * character in slow motion. Morobir then steps in, she leaves through the station door borrowed
 * through mainDoor, and this object is switched off. LoadData hides her whenever the flag is
 * already defined, so she is gone on later loads.
 */
using UnityEngine;
using System.Collections;

namespace PoliceStation
{
	public class PoliceWomanInteract: CSInteractableObject {
		public CSWaypoint location;
		public CSWaypoint slapLocation;
		public GameObject lookAt;
		public CSCharacterController morobir;
		public CSWaypoint exitLocation;
		public MainDoorInteract mainDoor;
		public CSWaypoint exitLocation2;
		public CSWaypoint morobirSlapLocation;
		public CSWaypoint morobirStandLocation;
		
		public override void LoadData ()
		{
			if(scene.state.IsDefined("PoliceStation@MorobirGetsInvolved"))
			{
				gameObject.SetActive(false);
			}
			base.LoadData ();
		}
		
		public override CSInteractableActions GetAvailableActions(){
			return CSInteractableActions.Inspect | CSInteractableActions.TalkTo;
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other){
			if(action == CSInteractableActions.TalkTo) {
				CSCharacterController womanController = GetComponent<CSCharacterController>();
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				womanController.RotateTowards(mainCharacter.gameObject,0);
				yield return conversationUI.Play ("PoliceWoman/Talk", this.gameObject);
				if(scene.state.IsDefined("PoliceStation@MorobirGetsInvolved")){
					yield return womanController.MoveTo(slapLocation);
					mainCharacter.RotateTowards(womanController.transform.position, 0);
					yield return womanController.RotateTowards(mainCharacter.transform.position, 0);
					womanController.GetComponent<Animator>().SetBool("Slap", true);
					mainCharacter.GetComponent<Animator>().SetBool("Slapped", true);
					// Both speeds are saved before being set to 0.5, so the slap plays slowed and
					// the old speeds can be put back afterwards.
					float prevWomanAnimSpeed = womanController.animationSpeed;
					float prevMainCharacterAnimSpeed = mainCharacter.animationSpeed;
					womanController.SetAnimationSpeed(0.5f);
					mainCharacter.SetAnimationSpeed(0.5f);
					
					float t = 0;
					while(t < 2.5f){
						t += Time.deltaTime;
						yield return null;
					}
					
					womanController.GetComponent<Animator>().SetBool("Slap", false);
					// Layer 1 of the main character's Animator is weighted to 0 while Slapped is
					// cleared. It returns to 1, and both saved speeds are restored, only once the
					// officer has reached her idle state.
					mainCharacter.GetComponent<Animator>().SetLayerWeight(1,0.0f);
					mainCharacter.GetComponent<Animator>().SetBool("Slapped", false);
					yield return womanController.WaitForAnimationStart(CSCharacterController.idleState);
					womanController.SetAnimationSpeed(prevWomanAnimSpeed);
					mainCharacter.GetComponent<Animator>().SetLayerWeight(1,1.0f);
					mainCharacter.SetAnimationSpeed(prevMainCharacterAnimSpeed);
					yield return morobir.MoveTo(morobirSlapLocation);
					yield return morobir.RotateTowards(womanController.transform.position, 0);
					yield return conversationUI.Play ("PoliceWoman/MorobirInvolved", this.gameObject);
					yield return womanController.MoveTo(exitLocation);
					// Started with this object's StartCoroutine, so the door slide belongs to this
					// object. Close is awaited before SetActive(false) below, because deactivating
					// the object stops its coroutines.
					yield return StartCoroutine(mainDoor.Open());
					yield return womanController.MoveTo(exitLocation2);
					yield return mainCharacter.RotateTowards(morobir.gameObject, 0);
					yield return conversationUI.Play ("PoliceWoman/MorobirInvolved2", this.gameObject);
					// Not yielded, so this coroutine goes straight on to closing the door.
					morobir.MoveTo(morobirStandLocation);
					yield return StartCoroutine(mainDoor.Close());
					gameObject.SetActive(false);
		   		 	// Runs before any further yield, so control is still released after the object
		   		 	// has just been deactivated.
		   		 	mainCharacter.DeallocateControl();
				}
				else
				{
					// Without the flag she only turns toward lookAt, and that turn is not awaited.
					womanController.RotateTowards(lookAt,0);
				}
			}
			else if(action == CSInteractableActions.Inspect) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play ("PoliceWoman/Inspect", this.gameObject);
			}
			else{
				yield return conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
