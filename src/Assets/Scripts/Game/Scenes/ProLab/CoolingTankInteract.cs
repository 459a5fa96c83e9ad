/*
 * Responds to inspect, use and combine on the cooling tank. Inspect and use walk the main
 * character up and face the tank before speaking. Combine speaks in place, with its own line only
 * when the other object is a CapsuleBioInteract.
 */
using System.Collections;
using UnityEngine;


namespace ProLab
{
	public class CoolingTankInteract : CSInteractableObjectEx
	{
		public CSWaypoint location;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | 
			CSInteractableActions.Use | 
			CSInteractableActions.CombineWith;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) 
			{
				yield return this.mainCharacter.MoveTo(location);
				yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
				yield return this.conversationUI.Play("CoolingTank/Inspect", this.gameObject);
			} 
			else if(action == CSInteractableActions.Use) 
			{
				yield return this.mainCharacter.MoveTo(location);
				yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
				yield return this.conversationUI.Play("CoolingTank/Use", this.gameObject);
			}
			else if (action == CSInteractableActions.CombineWith) 
			{
				// other is tested by its runtime type, so any other object, null included, plays
				// "Unknown".
				if(other is CapsuleBioInteract){
					yield return this.conversationUI.Play("CoolingTank/CombineWithCapsule", this.gameObject);
				} else {
					yield return this.conversationUI.Play ("Unknown", this.gameObject);
				}
			}
			else
			{
				// Actions outside the three offered flags also answer in place, without walking.
				yield return this.conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
