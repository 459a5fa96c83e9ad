/*
 * On Use, walks the main character to the door, faces the handle, plays a conversation and a
 * pick-up on it, and starts DoorOpen2. It then waits half a second, sends the character toward
 * locationIn, and waits another half second before loading HallRoomForward. Inspect only plays a
 * conversation at the waypoint.
 */
using System.Collections;
using UnityEngine;

namespace CabinetForward
{
	public class DoorInteract : CSInteractableObject
	{
		public CSWaypoint location;
		public GameObject targetHandle;
		public CSWaypoint locationIn;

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
				yield return conversationUI.Play("XDoor/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(targetHandle, 0);
				yield return conversationUI.Play("XDoor/Use", gameObject);
				yield return mainCharacter.PickUp(targetHandle);
				animation.Play("DoorOpen2");
				float t = 0.0f;
				while (t < 0.5f)
				{
					t += Time.deltaTime;
					yield return null;
				}
				// This is not yielded, so the next wait overlaps the walk instead of following it.
				mainCharacter.MoveTo(locationIn);
				t = 0.0f;
				while (t < 0.5f)
				{
					t += Time.deltaTime;
					yield return null;
				}
				yield return scene.LoadNewScene("HallRoomForward", false);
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
