/*
 * Handles the laboratory exit door. Until scene state holds the assistant-entered key, Inspect and
 * Use play locked lines and Use only grips the handle. After that, Use opens the door, walks the
 * character through and loads "HallRoom". Open and Close guard their animations with the isOpen
 * flag, and the measuring cup calls them during the assistant's visit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LaboratoryRoom
{
	public class DoorInteract : CSInteractableObject
	{
		public CSWaypoint inspectLocation;
		public GameObject handlePivot;
		public CSWaypoint stepAsideLocation;
		public CSWaypoint moveThrough;
		
		private bool isOpen = false;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0f);
				if (scene.state.IsDefined("LaboratoryScene@AsistantEntered"))
				{
					yield return conversationUI.Play("Door/InspectUnlocked", gameObject);
				}
				else
				{
					yield return conversationUI.Play("Door/Inspect", gameObject);
				}
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(stepAsideLocation);
				yield return mainCharacter.RotateTowards(handlePivot, 0f);
				
				// The door counts as locked until "LaboratoryScene@AsistantEntered" exists. That
				// key is defined at the end of the measuring cup's AsistantEnter sequence.
				var isLocked = !scene.state.IsDefined("LaboratoryScene@AsistantEntered");
				
				if (isLocked)
				{
					yield return mainCharacter.PickUp(handlePivot);
					yield return conversationUI.Play("Door/Use", gameObject);
				}
				else
				{
					yield return mainCharacter.PickUp(handlePivot);
					Open();
					yield return conversationUI.Play("Door/UseUnlocked", gameObject);
					
					yield return mainCharacter.MoveTo(moveThrough);
					yield return scene.LoadNewScene("HallRoom");
					yield break;
				}
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}

		public void Open()
		{
			// The flag stops repeat calls from replaying the clip: calling Open twice plays
			// "DoorOpen" only once.
			if (!isOpen)
			{
				animation.Play("DoorOpen");
			}
			isOpen = true;
		}
		
		public void Close()
		{
			if (isOpen)
			{
				animation.Play("DoorClose");
			}
			isOpen = false;
		}
	}
}
