/*
 * Handles the school's main double door; the only available action is Use. The character walks to
 * `location`, the two door leaves slide apart along z over about one second, and the character
 * then starts walking to `inLocation`. One second later "Map" loads.
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{
	public class MainDoorInteract : CSInteractableObjectEx
	{
		public	CSWaypoint	location;
		public	CSWaypoint	inLocation;
		
		public	GameObject  leftDoor;
		public	GameObject	rightDoor;
	
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Use;
		}
	
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				float t = 0.0f;
				// The left door's target is 3 units toward negative z and the right door's is 3
				// units toward positive z. Both are computed from their starting positions.
				Vector3 lp = leftDoor.transform.position,
						lfp = leftDoor.transform.position + new Vector3(0.0f, 0.0f, -3.0f),
				
						rp = rightDoor.transform.position,
						rfp = rightDoor.transform.position + new Vector3(0.0f, 0.0f, 3.0f);
				while(t < 1.0f)
				{
					// This is a linear blend from start to target. At t = 0.5 the left leaf sits
					// 1.5 units along. The last frame sets a value just under 1, such as 0.98 for
					// 2.94 units, because the loop exits before t reaches 1.
					leftDoor.transform.position = (1-t)*lp + (t)*lfp;
					rightDoor.transform.position = (1-t)*rp + (t)*rfp;
					t += Time.deltaTime;
				 	yield return null;
				}
				
				// MoveTo is not awaited; the following one-second loop sets when the scene loads.
				mainCharacter.MoveTo(inLocation);
				t = 0;
				while(t < 1.0f)
				{
					t += Time.deltaTime;
				 	yield return null;
				}
				yield return scene.LoadNewScene("Map");			
			}
			else
			{
				yield return conversationUI.Play("Unknown", this.gameObject);
			}

			yield return null;
		}
	}
}
