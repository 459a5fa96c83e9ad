/*
 * Lets the player inspect or use a sword: GetAvailableActions advertises both as flags, and
 * PerformAction walks the main character to location, turns it toward the object, then plays the
 * matching conversation key.
 */
using UnityEngine;
using System.Collections;

namespace GeekHome
{
	public class SwordInteract : CSInteractableObject {
		public CSWaypoint location;
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action==CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Sword/Inspect", gameObject);
			}
			else if(action==CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);

				yield return conversationUI.Play("Sword/Use", gameObject);
			}
			else
			{
				// Any other action reaches this branch, including a combined flag value, because
				// the checks use ==.
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}
	}
}
