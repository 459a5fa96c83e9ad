/*
 * Book that can only be inspected: the main character walks to location, faces the book and plays
 * "Book/Inspect".
 */
using UnityEngine;
using System.Collections;

namespace HallRoom
{
	public class BookInteract : CSInteractableObject {
		public CSWaypoint location;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect;
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action==CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Book/Inspect", gameObject);
			}
			else
			{
				// GetAvailableActions offers only Inspect, so this branch runs only if another
				// action is passed in anyway.
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}
	}
}
