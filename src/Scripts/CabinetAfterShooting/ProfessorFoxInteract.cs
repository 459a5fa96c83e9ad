/*
 * Scripts a seated character who, when talked to after Cabinet@WallWalkSequence is set, gets up,
 * opens the door held by doorInteract and leads the main character out to HallRoomAfterShooting.
 * Without that flag it stays seated after the talk. The walk-out reuses doorInteract's waypoints,
 * handle and animation, so that field must point at this scene's door.
 */
using System.Collections;
using UnityEngine;

namespace CabinetAfterShooting
{
	public class ProfessorFoxInteract : CSInteractableObject
	{
		public CSWaypoint location;
		public DoorInteract doorInteract;
		public Transform sitPosition;

		override public void LoadData()
		{
			// Base loading runs first, and then the character is put into its sitting pose at
			// sitPosition.
			base.LoadData();
			
			print(gameObject.name);
			GetComponent<CSCharacterController>().StartSit(sitPosition.position);
		}
		
		override public CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.TalkTo;
		}

		override public IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("ProfessorFox/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.TalkTo)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("ProfessorFox/Talk", gameObject);
				if (scene.state.IsDefined("Cabinet@WallWalkSequence"))
				{
					CSCharacterController controller = GetComponent<CSCharacterController>();
					controller.EndSit();
					// Waits until the Base Layer.Sit animation ends before walking, so the move
					// does not begin while the character is still seated.
					yield return controller.WaitForAnimationEnd("Base Layer.Sit");
					yield return controller.MoveTo(doorInteract.location);
					yield return controller.RotateTowards(doorInteract.targetHandle, 0);
					yield return controller.PickUp(doorInteract.targetHandle);
					doorInteract.animation.Play("DoorOpen2");
					float t = 0.0f;
					while (t < 0.5f)
					{
						t += Time.deltaTime;
						yield return null;
					}
					yield return conversationUI.Play("ProfessorFox/FollowMe", gameObject);
					// Neither move is yielded, so both characters head to locationIn together
					// while the half-second wait runs.
					controller.MoveTo(doorInteract.locationIn);
					mainCharacter.MoveTo(doorInteract.locationIn);
					t = 0.0f;
					while (t < 0.5f)
					{
						t += Time.deltaTime;
						yield return null;
					}
					// The flag is recorded in scene state before the load, so it is already set
					// when HallRoomAfterShooting starts.
					scene.state.Define("Cabinet@WallWalkSequence2", "1");
					yield return scene.LoadNewScene("HallRoomAfterShooting", false);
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
