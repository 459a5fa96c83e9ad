/*
 * Handles the computer. Inspect plays a conversation. Use plays a conversation, runs Faceroll for
 * about three seconds and then plays a failed-hack line. UseWith accepts only a
 * CSComputerAccessDevice; that branch consumes the ComputerAccessDevice inventory item, refreshes
 * the item bar and defines CabinetForward@insertedHackDevice in scene state.
 */
using System.Collections;
using UnityEngine;

namespace CabinetForward
{
	public class ComputerInteract : CSInteractableObject
	{
		public CSWaypoint location;
		public GameObject keyboardPivot;

		override public CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
		}

		override public IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Computer/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Computer/Use", gameObject);
				mainCharacter.Faceroll();
				float t = 0;
				// Adds up frame time until it reaches 3 seconds, which at 60 frames per second is
				// about 180 frames.
				while (t < 3)
				{
					t += Time.deltaTime;
					yield return null;
				}
				yield return conversationUI.Play("XComputer/FailHack", gameObject);
			}
			else if (action == CSInteractableActions.UseWith)
			{
				if (other is CSComputerAccessDevice)
				{
					yield return mainCharacter.MoveTo(location);
					yield return mainCharacter.RotateTowards(gameObject, 0);
					// The selection is cleared before the item is removed from inventory below,
					// and UpdateItems then redraws the bar without it.
					scene.itemsUI.DeselectCurrent();
					yield return mainCharacter.PickUp(keyboardPivot);
					scene.items.RemoveFromInventory("ComputerAccessDevice");
					scene.itemsUI.UpdateItems();
					scene.state.Define("CabinetForward@insertedHackDevice", "1");
					yield return conversationUI.Play("XComputer/AccessDeviceAdded", gameObject);
				}
				else
				{
					yield return conversationUI.Play("Unknown", gameObject);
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
