/*
 * Handles Inspect and Use on the stand. Use walks the main character to inspectLocation, faces the
 * stand and plays SpecialSpeech 0 before starting the Use1 conversation.
 */
using System.Collections;

namespace ClassRoom
{
	public class SpeechStandInteract : CSInteractableObject
	{
		public CSWaypoint inspectLocation;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("SpeechStand/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return mainCharacter.SpecialSpeech(0);
				// This is not yielded, so the coroutine ends two frames later instead of waiting
				// for this conversation to finish.
				conversationUI.Play("SpeechStand/Use1", gameObject);
				yield return null;
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}
	}
}
