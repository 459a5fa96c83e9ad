/*
 * Gates this door on the ClassRoom@Earsdropped flag, which GlassInteract defines when its Earsdrop
 * sequence finishes. With the flag, Use plays the open conversation, a pick-up on handlePivot and
 * DoorOpen2, sends the main character through and loads HallRoom after one second. Without the
 * flag, the character only walks up and plays the UseFail conversation.
 */
using System.Collections;
using UnityEngine;

namespace ClassRoom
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
				if (scene.state.IsDefined("ClassRoom@Earsdropped"))
				{
					yield return mainCharacter.MoveTo(inspectLocation);
					yield return mainCharacter.RotateTowards(gameObject, 0);
					yield return conversationUI.Play("Door/Use", gameObject);
					yield return mainCharacter.PickUp(handlePivot);
					animation.Play("DoorOpen2");
					mainCharacter.MoveTo(moveThrough);
					float t = 0.0f;
					// This one-second wait runs while the unyielded walk to moveThrough is still
					// under way, and the scene load comes after it.
					while (t < 1.0f)
					{
						t += Time.deltaTime;
						yield return null;
					}
					yield return scene.LoadNewScene("HallRoom", false);
				}
				else
				{
					yield return mainCharacter.MoveTo(inspectLocation);
					yield return mainCharacter.RotateTowards(gameObject, 0);
					yield return conversationUI.Play("Door/UseFail", gameObject);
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
