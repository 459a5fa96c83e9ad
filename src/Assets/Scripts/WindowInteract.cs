/*
 * A window in the janitor's quarters. Inspect and Use both walk the character to the location
 * waypoint, turn toward the window and play the matching "Window" line. Any other action plays
 * "Unknown".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JanitorsQuarters
{
	// Window with inspect and use actions
	public class WindowInteract : CSInteractableObject
	{
		public CSWaypoint location;
		public GameObject handle;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0f);
				yield return conversationUI.Play("Window/Inspect", this.gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				// Use takes the same path as Inspect and differs only in the conversation it
				// plays.
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0f);
				yield return conversationUI.Play("Window/Use", this.gameObject);
			}
			else
			{
				yield return conversationUI.Play("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
