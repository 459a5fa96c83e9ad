/*
 * Handles Inspect and Use on this object. Each one walks the character to `location`, turns it
 * toward the object and plays the matching line. Any other action plays "Unknown" without moving
 * the character.
 */
using UnityEngine;
using System.Collections;

namespace ProLab
{
	public class MicroscopeInteract : CSInteractableObjectEx {

		public CSWaypoint location;
		
		public override CSInteractableActions GetAvailableActions() {
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		/// <summary>
		/// UseWith is not in GetAvailableActions, so such a request, if it arrives, ends in the
		/// else branch.
		/// </summary>
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("Microscope/Inspect", this.gameObject);
			}
			else if(action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("Microscope/Use", this.gameObject);
			}
			else
			{
				yield return conversationUI.Play("Unknown", this.gameObject);
			}

			yield return null;
		}
	}
}
