/*
 * Handles Inspect and Use on this object by walking the main character to the waypoint, turning to
 * face it and playing that action's conversation. Each step is yielded, so they run one after
 * another.
 */
using System.Collections;

namespace Cabinet
{
	public class SofaInteract : CSInteractableObject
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
				yield return conversationUI.Play("Sofa/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Sofa/Use", gameObject);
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
