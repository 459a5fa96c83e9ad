/*
 * Handles Inspect and Use on the window. Use walks to the waypoint, faces the window, plays a
 * pick-up aimed at the separate handle object and then plays the Use conversation.
 */
using System.Collections;
using UnityEngine;

namespace Cabinet
{
	public class WindowInteract : CSInteractableObject
	{
		public CSWaypoint location;
		/// <summary>
		/// This is the target passed to PickUp in Use, distinct from gameObject, which the
		/// character only faces.
		/// </summary>
		public GameObject handle;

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
				yield return conversationUI.Play("Window2ndFloor/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return mainCharacter.PickUp(handle);
				yield return conversationUI.Play("Window2ndFloor/Use", gameObject);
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
