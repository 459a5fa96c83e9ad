/*
 * Handles inspecting and talking to the receptionist. Both walk the main character to location,
 * face the receptionist and play the matching conversation. Other actions play "Unknown" without
 * moving.
 */
using System.Collections;
using UnityEngine;


namespace ProLabReception
{
	public class ReceptionistInteract : CSInteractableObject
	{
		public CSWaypoint location;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.TalkTo;
		}

		/// <summary>
		/// Each call handles one action, compared with ==; anything besides Inspect or TalkTo goes
		/// to the last branch.
		/// </summary>
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play ("Receptionist/Inspect", this.gameObject);
			} else if(action == CSInteractableActions.TalkTo) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play ("Receptionist/Talk", this.gameObject);
			}
			else{
				yield return conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
