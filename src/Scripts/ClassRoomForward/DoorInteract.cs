/*
 * Opens this door on Use and picks the next scene from scene state: HallRoomAfterShooting when
 * PoliceStation@MorobirGetsShot is defined, and HallRoomForward otherwise. First it walks the main
 * character to inspectLocation, faces the door and plays a conversation and a pick-up on
 * handlePivot. Then it starts DoorOpen2 and sends the character through.
 */
using System.Collections;
using UnityEngine;

namespace ClassRoomForward
{
	public class DoorInteract : CSInteractableObject
	{
		public CSWaypoint inspectLocation;
		public GameObject handlePivot;
		public CSWaypoint moveThrough;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Door/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Door/XUse", gameObject);
				yield return mainCharacter.PickUp(handlePivot);
				animation.Play("DoorOpen2");
				// This is not yielded, so the one-second wait below overlaps the walk through the
				// doorway instead of following it.
				mainCharacter.MoveTo(moveThrough);
				float t = 0.0f;
				while (t < 1.0f)
				{
					t += Time.deltaTime;
					yield return null;
				}
				if (scene.state.IsDefined("PoliceStation@MorobirGetsShot"))
				{
					yield return scene.LoadNewScene("HallRoomAfterShooting", false);
				}
				else
				{
					yield return scene.LoadNewScene("HallRoomForward", false);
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
