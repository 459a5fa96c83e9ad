/*
 * Drives the scientist. Inspect and talk bring the main character over for a line. A talk held
 * while "Prolab@VaccineExperiment" is defined but "Prolab@VaccineExperimentDone" is not also sends
 * the scientist to the experiment to work it and report back. Defining the done flag at the end
 * keeps the experiment from running again.
 */
using System.Collections;
using UnityEngine;


namespace ProLab
{
	public class FatGuyInteract : CSInteractableObjectEx
	{
		public CSWaypoint location;
		public CSWaypoint experimentLocation;
		public GameObject experimentLookAt;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | 
			CSInteractableActions.TalkTo;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) 
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play("Scientist/Inspect", this.gameObject);
			} 
			else if (action == CSInteractableActions.TalkTo) 
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play("Scientist/Talk", this.gameObject);
				if(scene.state.IsDefined("Prolab@VaccineExperiment")){
					if(!scene.state.IsDefined("Prolab@VaccineExperimentDone")){
						// Moves the scientist's own controller, not the main character.
						var controller = this.GetComponent<CSCharacterController>();
						yield return controller.MoveTo(experimentLocation);
						yield return controller.RotateTowards(experimentLookAt, 0);
						yield return controller.PickUp(experimentLookAt);
						// Three PickUp gestures on experimentLookAt, separated by 2 s and then 3 s
						// pauses. That is about five seconds of waiting besides the gestures
						// themselves.
						float t = 0;
						while(t < 2.0f){
							t+=Time.deltaTime;
							yield return null;
						}
						yield return controller.PickUp(experimentLookAt);
						t = 0;
						while(t < 3.0f){
							t+=Time.deltaTime;
							yield return null;
						}
						yield return controller.PickUp(experimentLookAt);
						yield return controller.RotateTowards(mainCharacter.transform.position, 0);
						yield return conversationUI.Play("Scientist/ExperimentDone", this.gameObject);
						scene.state.Define("Prolab@VaccineExperimentDone", "1");
					}
				}
			}
			else
			{
				yield return conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}

	}
}
