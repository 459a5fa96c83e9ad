/*
 * Leads from this room to GeekLivingRoom on Use. The character walks up, faces the door, and plays
 * the Use conversation and a pick-up on handle, and DoorOpen2 starts. After a one-second wait the
 * character is sent toward outLocation, and the scene loads 0.2 seconds later. Inspect only plays
 * a conversation.
 */
using System.Collections;
using UnityEngine;

namespace GeekHome
{
	public class DoorInteract : CSInteractableObject
	{
		public CSWaypoint location;
		public CSWaypoint outLocation;
		public GameObject handle;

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
				yield return conversationUI.Play("Door/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				// The door is blocked only after PoliceStation@MorobirGetsShot is set and before
				// GeekHome@DiscoverSecretRoom is set. Before the first flag, or once the second is
				// defined, the door opens.
				if (scene.state.IsDefined("PoliceStation@MorobirGetsShot") && !scene.state.IsDefined("GeekHome@DiscoverSecretRoom"))
				{
					yield return conversationUI.Play("Door/UseFailedHaveToTalkToLiam", gameObject);
					// This ends the coroutine here, skipping the trailing frame yield at the
					// bottom.
					yield break;
				}
				yield return conversationUI.Play("Door/Use", gameObject);
				yield return mainCharacter.PickUp(handle);
				animation.Play("DoorOpen2");
				float t = 0.0f;
				while (t < 1.0f)
				{
					t += Time.deltaTime;
					yield return null;
				}
				// This is not yielded, so the 0.2-second wait below starts at once and the load
				// can begin while the walk is still under way.
				mainCharacter.MoveTo(outLocation);
				t = 0.0f;
				while (t < 0.2f)
				{
					t += Time.deltaTime;
					yield return null;
				}
				yield return scene.LoadNewScene("GeekLivingRoom", false);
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
