/*
 * Gives the sofa inspect and use responses. Both walk the main character to location, face the
 * sofa and play the matching "SofaInteract" conversation. Any other action plays "Unknown" without
 * moving.
 */
using System.Collections;
using UnityEngine;


namespace ProLabReception
{
	public class SofaInteract : CSInteractableObject
	{
		public CSWaypoint location;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		/// <summary>
		/// Actions are compared with ==, so only a single-flag Inspect or Use gets its own branch.
		/// </summary>
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play ("SofaInteract/Inspect", this.gameObject);
			} else if(action == CSInteractableActions.Use) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play ("SofaInteract/Use", this.gameObject);
			}
			else{
				yield return conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
