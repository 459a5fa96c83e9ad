/*
 * Gives out the LightBulb item on Use. After walking up and facing the projector, it plays a take
 * conversation and a pick-up, adds LightBulb to the inventory and refreshes the item bar.
 */
using System.Collections;
using UnityEngine;

namespace Classroom
{
	public class ProjectorInteract : CSInteractableObject
	{
		public CSWaypoint location;

		override public CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		override public IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Projector/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				// The inventory is the guard, so while LightBulb is held a second Use only plays
				// the already-taken line. If the bulb later leaves the inventory, Use gives it
				// again.
				if (scene.items.HasInInventory("LightBulb"))
				{
					yield return conversationUI.Play("Projector/AlreadyTakenLightBulb", gameObject);
				}
				else
				{
					yield return conversationUI.Play("Projector/TakeLightBulb", gameObject);
					yield return mainCharacter.PickUp(gameObject);
					scene.items.AddToInventory("LightBulb");
					scene.itemsUI.UpdateItems();
				}
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}

			yield return null;
			yield break;
		}
	}
}
