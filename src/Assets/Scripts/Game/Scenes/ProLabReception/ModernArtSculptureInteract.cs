/*
 * Gives the reception sculpture inspect, use and use-with responses. Each offered action walks the
 * main character to location and faces the sculpture first. A use-with gets its own line only when
 * the item is a CSCrowbar.
 */
using System.Collections;
using UnityEngine;


namespace ProLabReception
{
	public class ModernArtSculptureInteract : CSInteractableObject
	{
		public CSWaypoint location;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | 
			CSInteractableActions.Use | 
			CSInteractableActions.UseWith;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play ("ModernArtSculptureInteract/Inspect", this.gameObject);
			} else if(action == CSInteractableActions.Use) {
				yield return this.mainCharacter.MoveTo(location);
				yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
				yield return this.conversationUI.Play ("ModernArtSculptureInteract/Use", this.gameObject);
			} else if (action == CSInteractableActions.UseWith) {
				// Type test on other: null or any item that is not a CSCrowbar still walks up and
				// then plays "Unknown".
				if(other is CSCrowbar){
					yield return this.mainCharacter.MoveTo(location);
					yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
					yield return this.conversationUI.Play ("ModernArtSculpture/UseWithCrowbar", this.gameObject);
				}
				else
				{
					yield return this.mainCharacter.MoveTo(location);
					yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
					yield return conversationUI.Play ("Unknown", this.gameObject);
				}
			}
			else {
				// Actions outside the three offered flags play "Unknown" without walking.
				yield return this.conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
