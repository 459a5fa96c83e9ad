/*
 * Handles a second-floor window that the player can inspect, use, or use with an item. Every
 * action first walks the main character to the location waypoint and turns them, then plays a
 * conversation stored under "Window2ndFloor". Use also plays a pick-up motion aimed at the handle.
 * UseWith falls back to the generic "Unknown" line when no item is passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LaboratoryRoom
{
	// Window 
	public class AluWindowInteract : CSInteractableObject
	{
		public CSWaypoint location;
		public GameObject targetHandle;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
		}

		/// <summary>
		/// Each step is yielded in turn, so the turn starts only after the walk ends, and the line
		/// plays only after both.
		/// </summary>
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0f);
				yield return conversationUI.Play("Window2ndFloor/Inspect", this.gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(targetHandle, 0f);
				yield return mainCharacter.PickUp(targetHandle);
				yield return conversationUI.Play("Window2ndFloor/Use", this.gameObject);
			}
			else if (action == CSInteractableActions.UseWith)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0f);
				if (other != null)
				{
					yield return conversationUI.Play("Window2ndFloor/UseWith", this.gameObject);
				}
				else
				{
					yield return conversationUI.Play("Unknown", this.gameObject);
				}
			}
			else
			{
				yield return conversationUI.Play("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
