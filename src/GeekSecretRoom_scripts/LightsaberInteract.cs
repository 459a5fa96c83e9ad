/*
 * Lightsaber that the player can take. LoadData deactivates the parent object when "LightSaber" is
 * already in the inventory. Use plays a line, picks the saber up, adds the item, refreshes itemUI
 * and deactivates the parent.
 */
using UnityEngine;
using System.Collections;

namespace GeekSecretRoom
{
	public class LightsaberInteract : CSInteractableObject {
		public CSWaypoint location;
		public override void LoadData ()
		{
			base.LoadData();
			if(scene.items.HasInInventory("LightSaber"))
			{
				// The parent is hidden, not just this object, so everything grouped under it
				// disappears too.
				transform.parent.gameObject.SetActive(false);
			}
		}
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action==CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Lightsaber/Inspect", gameObject);
			}
			else if(action==CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				
				yield return conversationUI.Play("Lightsaber/Use", gameObject);
				yield return mainCharacter.PickUp(gameObject);

				// This key must match the one LoadData checks, including case, or the prop
				// reappears on the next load.
				scene.items.AddToInventory("LightSaber");
				itemUI.UpdateItems();
				transform.parent.gameObject.SetActive(false);
				mainCharacter.DeallocateControl();
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}
	}
}
