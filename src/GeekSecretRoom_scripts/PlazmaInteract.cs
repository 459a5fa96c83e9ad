/*
 * Talkable character whose conversation keys are built from speakerName, so one script can serve
 * differently named speakers. Inspect and TalkTo both walk to location and face this object first.
 */
using UnityEngine;
using System.Collections;

namespace GeekSecretRoom
{
	public class PlazmaInteract : CSInteractableObject {
		public CSWaypoint location;
		public string speakerName;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.TalkTo;
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action==CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				// With speakerName set to "Plazma", for example, this plays "Plazma/Inspect".
				yield return conversationUI.Play(speakerName + "/Inspect", gameObject);
			}
			else if(action==CSInteractableActions.TalkTo)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				
				yield return conversationUI.Play(speakerName + "/Talk", gameObject);
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}
	}
}
