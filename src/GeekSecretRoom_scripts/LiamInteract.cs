/*
 * Liam's interaction, which also runs several story beats after a talk. The scene may be left when
 * "GeekSecretRoom@Exit" is set, a one-time meeting with the vaccine runs between the Meeting and
 * MeetingOver flags, and a flashlight is handed over once "GeekSecretRoom@GiveFlashlight" is set.
 * These checks run in that order after every "Liam/Talk" conversation, so one talk can trigger
 * more than one beat.
 */
using UnityEngine;
using System.Collections;

namespace GeekSecretRoom
{
	public class LiamInteract : CSInteractableObject {	
		public CSWaypoint location;
		public Transform lookAt;
		public Transform standAt;
		public CSWaypoint peterFrogStandDuringMeeting;
		public CSWaypoint vaccineWaypoint;
		public GameObject vaccine;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.TalkTo;
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action==CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Liam/Inspect", gameObject);
			}
			else if(action==CSInteractableActions.TalkTo)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowardsWithMatching(transform.position, location.transform.position, 0);

				yield return GetComponent<CSCharacterController>().RotateTowards(mainCharacter.gameObject, 0);

				yield return conversationUI.Play("Liam/Talk", gameObject);

				if(scene.state.IsDefined("GeekSecretRoom@Exit"))
				{
					// Cleared before loading so the exit does not fire again on the next talk.
					scene.state.Undef("GeekSecretRoom@Exit");
					yield return scene.LoadNewScene("GeekHome");
				}
					
				yield return GetComponent<CSCharacterController>().RotateTowardsWithMatching(lookAt.position, standAt.position, 0);
				if(scene.state.IsDefined("GeekSecretRoom@Meeting") && !scene.state.IsDefined("GeekSecretRoom@MeetingOver"))
				{
					yield return mainCharacter.MoveTo(peterFrogStandDuringMeeting);
					yield return mainCharacter.RotateTowards(lookAt.position, 0);
					yield return conversationUI.Play("Liam/TalkMeeting", gameObject);

					// The vaccine is picked up twice, around the second meeting line: it is shown
					// after the first pickup and hidden after the second.
					yield return mainCharacter.MoveTo(vaccineWaypoint);
					yield return mainCharacter.RotateTowards(vaccine, 0);
					yield return mainCharacter.PickUp(vaccine);
					vaccine.SetActive(true);

					yield return mainCharacter.MoveTo(peterFrogStandDuringMeeting);
					yield return mainCharacter.RotateTowards(lookAt.position, 0);
					yield return conversationUI.Play("Liam/TalkMeeting2", gameObject);


					yield return mainCharacter.MoveTo(vaccineWaypoint);
					yield return mainCharacter.RotateTowards(vaccine, 0);
					yield return mainCharacter.PickUp(vaccine);
					vaccine.SetActive(false);


					yield return mainCharacter.MoveTo(peterFrogStandDuringMeeting);
					yield return mainCharacter.RotateTowards(lookAt.position, 0);

					// Marking the meeting over makes the condition above false from now on, so the
					// sequence plays only once.
					scene.state.Define("GeekSecretRoom@MeetingOver", "1");
				}
				// The inventory check keeps repeated talks from adding a second flashlight while
				// one is held.
				if(scene.state.IsDefined("GeekSecretRoom@GiveFlashlight") && !scene.items.HasInInventory("Flashlight"))
				{
					yield return GetComponent<CSCharacterController>().PickUp(mainCharacter.gameObject);
					scene.items.AddToInventory("Flashlight");
					scene.itemsUI.UpdateItems();
					yield return null;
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
