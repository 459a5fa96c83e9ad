/*
 * Handles Inspect and Use on this object, and both walk the main character to the waypoint and
 * face it. Use also plays a pick-up aimed at the object between two conversations.
 */
using System.Collections;

namespace Cabinet
{
	public class ThrashInteract : CSInteractableObject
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
				yield return conversationUI.Play("Thrash/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Thrash/Use", gameObject);
				// This is yielded between the two conversations, so the PickedUp line waits until
				// the pick-up finishes.
				yield return mainCharacter.PickUp(gameObject);
				yield return conversationUI.Play("Thrash/PickedUp", gameObject);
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
