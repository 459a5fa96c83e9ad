/*
 * Makes the object inspect-only: Inspect walks the main character to the waypoint, faces the
 * object and plays its conversation, and any other action plays Unknown on the spot.
 */
using System.Collections;

namespace Cabinet
{
	public class PictureInteract : CSInteractableObject
	{
		public CSWaypoint location;

		override public CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect;
		}

		override public IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Picture/Inspect", gameObject);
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
