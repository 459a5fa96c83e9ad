/*
 * Papers that can be inspected or picked up. Picking them up adds "Papers" and "Paperclip" to the
 * inventory, refreshes the item UI, hides the object and releases the character's control. On load
 * the papers stay hidden if the inventory already holds "Papers", so they cannot be taken twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LaboratoryRoom
{
	public class PapersInteract : CSInteractableObject
	{
		public CSWaypoint inspectLocation;
		
		public override void LoadData()
		{
			base.LoadData();
			
			if (scene.items.HasInInventory("Papers"))
			{
				gameObject.SetActive(false);
			}
		}					

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.PickUp;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 10f);
				yield return conversationUI.Play("Papers/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.PickUp)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 10f);
				yield return conversationUI.Play("Papers/PickUp", gameObject);
				yield return mainCharacter.PickUp(gameObject);

				// Both items are added even if they are already held, because this branch does no
				// inventory check.
				scene.items.AddToInventory("Papers");
				scene.items.AddToInventory("Paperclip");

				itemUI.UpdateItems();
				
				gameObject.SetActive(false);
				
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
