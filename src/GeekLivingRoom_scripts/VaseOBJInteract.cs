/*
 * Vase that can only be inspected.
 */
using UnityEngine;
using System.Collections;

namespace GeekLivingRoom
{
	public class VaseOBJInteract : CSInteractableObject {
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
				// Needs a BoxCollider on this object. Its local center is converted to world space
				// by TransformPoint, so the turn aims at the collider's middle rather than at the
				// transform origin.
				var c = GetComponent<BoxCollider>();
				yield return mainCharacter.RotateTowards(transform.TransformPoint(c.center), 0);
				yield return conversationUI.Play("Vase/Inspect", gameObject);
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}
	}
}
