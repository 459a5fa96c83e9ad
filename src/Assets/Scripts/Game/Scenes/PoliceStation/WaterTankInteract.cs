/*
 * Lets the main character inspect the water tank or use it. Both actions walk to location and face
 * the tank first, and Use also plays a pick-up on the tank before the "WaterTank/Use" line. Any
 * other action plays "Unknown" without moving.
 */
using System.Collections;
using UnityEngine;


namespace PoliceStation
{
	public class WaterTankInteract : CSInteractableObject
	{
		public CSWaypoint location;
		
		public override CSInteractableActions GetAvailableActions ()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}
		
		public override IEnumerator PerformAction (CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Use) 
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				// The tank's own GameObject is the pick-up target.
				yield return mainCharacter.PickUp(gameObject);
				yield return conversationUI.Play ("WaterTank/Use", this.gameObject);
			}
			else if(action == CSInteractableActions.Inspect) 
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play ("WaterTank/Inspect", this.gameObject);
			}
			else
			{
				yield return conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
