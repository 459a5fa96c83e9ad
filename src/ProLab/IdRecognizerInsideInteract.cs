/*
 * Handles the Inspect and Use actions on this object, with a generic fallback line for any other
 * action. Inspect walks the character to `location`, turns it toward the object and plays a line.
 * Use does the same, then swings `rotatingElement` open and walks the character through in two
 * legs. Between the legs it switches the navigator to "InTube", and at the end it swings the
 * element shut. Each step is awaited before the next one starts.
 */
using UnityEngine;
using System.Collections;

namespace ProLab
{
	public class IdRecognizerInsideInteract : CSInteractableObjectEx {

		public CSWaypoint location;
		
		public CSWaypoint outsideWaypoint;
		
		public MoveToInteractEx moveToNavigator;
		
		public CSWaypoint insideWaypoint;

		public TubeComponentController rotatingElement;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("IdRecognizerInside/Inspect", this.gameObject);
			}
			else if(action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("IdRecognizerInside/Use", this.gameObject);
				// The rotation is wrapped in StartCoroutine and awaited, so the element is fully
				// open before the character walks toward `outsideWaypoint`.
				yield return StartCoroutine(rotatingElement.OpenToInside());
				yield return mainCharacter.MoveTo(outsideWaypoint);
				// The switch comes after the first leg and before the second, so the walk to
				// `insideWaypoint` runs under the "InTube" navigator.
				moveToNavigator.SwitchToNavigator("InTube");
				yield return mainCharacter.MoveTo(insideWaypoint);
				// CloseToInside turns the element back the opposite way from OpenToInside and ends
				// by snapping to its stored closed rotation.
				yield return StartCoroutine(rotatingElement.CloseToInside());
			}
			else
			{
				yield return conversationUI.Play("Unknown", this.gameObject);
			}
			
			yield return null;
		}
	}
}
