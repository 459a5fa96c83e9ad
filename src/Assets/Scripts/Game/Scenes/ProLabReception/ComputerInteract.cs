/*
 * Lets the main character inspect the reception computer, use it, or use an item on it. Every
 * offered action walks to location and faces the computer first. This includes using an unsuitable
 * item, which still ends in "Unknown".
 */
using System.Collections;
using UnityEngine;


namespace ProLabReception
{
	public class ComputerInteract : CSInteractableObject
	{
		public CSWaypoint location;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) 
			{
				yield return this.mainCharacter.MoveTo(this.location);
				yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
				yield return this.conversationUI.Play ("Computer/Inspect", this.gameObject);
			}
			else if(action == CSInteractableActions.Use) 
			{
				yield return this.mainCharacter.MoveTo(this.location);
				yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
				yield return this.conversationUI.Play ("Computer/Use", this.gameObject);
			} 
			else if (action == CSInteractableActions.UseWith) 
			{
				// Only an item of type CSComputerAccessDevice gets the "Computer/UseWithCAD" line;
				// anything else, null included, fails this type test.
				if(other is CSComputerAccessDevice)
				{
					yield return this.mainCharacter.MoveTo(this.location);
					yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
					yield return this.conversationUI.Play ("Computer/UseWithCAD", this.gameObject);
				}
				else
				{
					yield return this.mainCharacter.MoveTo(this.location);
					yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
					yield return this.conversationUI.Play ("Unknown", this.gameObject);
				}
			}
			else
			{
				// Actions outside the three offered flags answer here in place, without walking.
				yield return this.conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
