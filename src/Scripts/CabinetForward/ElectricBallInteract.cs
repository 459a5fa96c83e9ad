/*
 * Handles Inspect, Use and UseWith on this object. Inspect and Use walk the main character to the
 * waypoint and face the object before their conversations.
 */
using System.Collections;

namespace CabinetForward
{
	public class ElectricBallInteract : CSInteractableObject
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
				yield return conversationUI.Play("ElectricBall/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("XElectricBall/Use", gameObject);
			}
			else if (action == CSInteractableActions.UseWith)
			{
				// UseWith ignores which item was passed in other and plays its conversation on the
				// spot, without walking to the waypoint.
				yield return conversationUI.Play("XElectricBall/UseWitBatery", gameObject);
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
