/*
 * Handles Inspect, Use and UseWith on this object; each action walks the character to `location`
 * and turns it toward the object first. Inspect and Use only play their conversation lines.
 * UseWith branches on the runtime type of the item in `other`. A CSIDCard swings `rotatingElement`
 * open with OpenToOutside, walks the character through in two legs with a switch to the "InTube"
 * navigator between them, then closes the element. The two rotation coroutines are awaited, so the
 * element is open before the walk and shut after it.
 */
using UnityEngine;
using System.Collections;

namespace ProLab
{
	public class IdRecognizerInteract : CSInteractableObjectEx {

		public CSWaypoint location;
		
		public CSWaypoint outsideWaypoint;
		
		public MoveToInteractEx moveToNavigator;
		
		public CSWaypoint insideWaypoint;

		public TubeComponentController rotatingElement;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("IdRecognizer/Inspect", this.gameObject);
			}
			else if(action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("IdRecognizer/Use", this.gameObject);
			}
			else if(action == CSInteractableActions.UseWith)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				// Only a CSIDCard opens the element, and a CSComputerAccessDevice gets its own
				// line. Any other item, including null, falls through to "Unknown".
				if (other is CSIDCard)
				{
					yield return mainCharacter.PickUp(this.gameObject);
					yield return conversationUI.Play("IdRecognizer/CombineWithCard", this.gameObject);
					// OpenToOutside turns the element the opposite way from the OpenToInside used
					// by the other reader. CloseToOutside reverses it and restores the rotation
					// recorded in Start.
					yield return StartCoroutine(rotatingElement.OpenToOutside());
					yield return mainCharacter.MoveTo(outsideWaypoint);
					// The navigator switch is placed between the two MoveTo legs, so only the walk
					// to `insideWaypoint` uses "InTube".
					moveToNavigator.SwitchToNavigator("InTube");
					yield return mainCharacter.MoveTo(insideWaypoint);
					yield return StartCoroutine(rotatingElement.CloseToOutside());
				}
				else if (other is CSComputerAccessDevice)
				{
					yield return conversationUI.Play("IdRecognizer/CombineWithAccessDevice", this.gameObject);
				}
				else
				{
					yield return conversationUI.Play("Unknown", this.gameObject);
				}
			}
			else
			{
				yield return conversationUI.Play("Unknown", this.gameObject);
			}

			yield return null;
		}
	}
}
