/*
 * Scripts a seated character: Start sets its Animator Sit flag, and TalkTo stands it up, turns it
 * to the main character and plays the talk conversation. Scene-state flags then decide what
 * follows. GeekHome@GoToGeekRoom sends both characters to their teleport waypoints and loads
 * GeekSecretRoom. GeekHome@GiveHackDevice without GeekHome@HackDeviceGiven hands over
 * ComputerAccessDevice once. Finally it turns back to screen and sits at sitPosition.
 */
using System.Collections;
using UnityEngine;

namespace GeekHome
{
	public class GeekInteract : CSInteractableObject
	{
		public CSWaypoint location;
		public GameObject screen;
		public CSWaypoint geekRoomTeleport;
		public CSWaypoint geekRoomTeleport2;
		public Transform sitPosition;

		public override void Start()
		{
			base.Start();
			GetComponent<Animator>().SetBool("Sit", true);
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
				yield return conversationUI.Play("Geek/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.TalkTo)
			{
				CSCharacterController geekCC = GetComponent<CSCharacterController>();
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				geekCC.EndSit();
				yield return geekCC.RotateTowards(mainCharacter.gameObject, 0);
				yield return conversationUI.Play("Geek/Talk", gameObject);
				if (scene.state.IsDefined("GeekHome@GoToGeekRoom"))
				{
					// The flag is undefined before the moves, so a later TalkTo does not repeat
					// the trip.
					scene.state.Undef("GeekHome@GoToGeekRoom");
					yield return geekCC.MoveTo(geekRoomTeleport);
					yield return mainCharacter.MoveTo(geekRoomTeleport2);
					yield return scene.LoadNewScene("GeekSecretRoom", false);
				}

				if (scene.state.IsDefined("GeekHome@GiveHackDevice") &&
					!scene.state.IsDefined("GeekHome@HackDeviceGiven"))
				{
					yield return geekCC.PickUp(mainCharacter.gameObject);
					scene.items.AddToInventory("ComputerAccessDevice");
					// Defining this marks the gift as done, so the check above fails on later
					// talks.
					scene.state.DefineOrIncrement("GeekHome@HackDeviceGiven");
					scene.itemsUI.UpdateItems();
				}

				yield return geekCC.RotateTowards(screen, 0);
				geekCC.StartSit(sitPosition.position);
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
