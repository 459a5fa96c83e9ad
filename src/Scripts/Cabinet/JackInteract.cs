/*
 * Drives the player's interactions with this object, offering Inspect, Use and UseWith. Each
 * coroutine branch walks the main character to the waypoint, turns to face the object and then
 * plays the conversation for that action. UseWith gets its own line only when the held item is a
 * CSInk; any other item plays the Unknown conversation.
 */
using System.Collections;
using UnityEngine;

namespace Cabinet
{
	public class JackInteract : CSInteractableObject
	{
		public CSWaypoint location;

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
				yield return conversationUI.Play("Jack/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Jack/Use", gameObject);
			}
			else if (action == CSInteractableActions.UseWith)
			{
				// The type test on other picks the ink dialogue, and a null or any other item
				// falls through to the generic branch below.
				if (other is CSInk)
				{
					yield return mainCharacter.MoveTo(location);
					yield return mainCharacter.RotateTowards(gameObject, 0);
					yield return conversationUI.Play("JackDaniels/UseWithInk", gameObject);
				}
				else
				{
					yield return mainCharacter.MoveTo(location);
					yield return mainCharacter.RotateTowards(gameObject, 0);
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
