/*
 * Gives the reception chair inspect and use responses. Both walk the main character to location,
 * face the chair and play the matching conversation. Any other action plays "Unknown" without
 * moving.
 */
using System.Collections;
using UnityEngine;


namespace ProLabReception
{
	public class ChairInteract : CSInteractableObject
	{
		public CSWaypoint location;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		/// <summary>
		/// Actions are compared with ==, so a value with more than one flag set lands in the
		/// "Unknown" branch.
		/// </summary>
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) 
			{
				yield return this.mainCharacter.MoveTo(this.location);
				yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
				yield return this.conversationUI.Play ("Chair/Inspect", this.gameObject);
			}
			else if(action == CSInteractableActions.Use) 
			{
				yield return this.mainCharacter.MoveTo(this.location);
				yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
				yield return this.conversationUI.Play ("Chair/Use", this.gameObject);
			}
			else
			{
				yield return this.conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
