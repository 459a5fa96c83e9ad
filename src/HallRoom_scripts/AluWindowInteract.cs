/*
 * Window with three actions. Inspect plays a line, Use turns toward targetHandle and picks it up
 * before its line, and UseWith plays "Window2ndFloor/UseWith" only when some object is passed in
 * other.
 */
using UnityEngine;
using System.Collections;

namespace HallRoom
{
	public class AluWindowInteract : CSInteractableObject {
		public CSWaypoint location;
		public GameObject targetHandle;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action==CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				
				yield return conversationUI.Play("Window2ndFloor/Inspect", gameObject);
			}
			else if(action==CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				// Use faces the handle rather than the window itself, since the pickup targets
				// targetHandle.
				yield return mainCharacter.RotateTowards(targetHandle, 0);

				yield return mainCharacter.PickUp(targetHandle);
				yield return conversationUI.Play("Window2ndFloor/Use", gameObject);
			}
			else if(action==CSInteractableActions.UseWith)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				
		        // The passed object's identity is not checked: any non-null value gets the same
		        // line, and null gets "Unknown".
		        if(other!=null)
		        {
		        	yield return conversationUI.Play("Window2ndFloor/UseWith", gameObject);				
                }
                else
                {
                    yield return conversationUI.Play("Unknown", gameObject);
                }
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}
	}
}
