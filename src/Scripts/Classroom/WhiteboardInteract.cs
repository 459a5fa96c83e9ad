/*
 * Inspect-only handler whose conversation key is built from postfix; for example, a postfix of "B"
 * plays WhiteboardB/Inspect. Other actions play Unknown.
 */
using System.Collections;

namespace ClassRoom
{
	public class WhiteboardInteract : CSInteractableObject
	{
		public CSWaypoint inspectLocation;
		/// <summary>
		/// This is inserted between "Whiteboard" and "/Inspect" in the key.
		/// </summary>
		public string postfix;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Whiteboard" + postfix + "/Inspect", gameObject);
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}
	}
}
