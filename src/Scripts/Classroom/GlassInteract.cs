/*
 * Combines the glass with the ClassRoom DoorInteract to run the Earsdrop sequence once. The
 * character grabs the glass, walks to earsdropLocation, faces earsdropLookAt, plays the Earsdrop
 * conversations and then puts the glass back. The ClassRoom@Earsdropped flag defined at the end
 * blocks a repeat and unlocks that door's Use.
 */
using System.Collections;
using UnityEngine;

namespace ClassRoom
{
	public class GlassInteract : CSInteractableObject
	{
		public CSWaypoint inspectLocation;
		public CSWaypoint earsdropLocation;
		public GameObject earsdropLookAt;
		public GameObject anchor;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.CombineWith;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Glass/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Glass/Use", gameObject);
			}
			else if (action == CSInteractableActions.CombineWith && other is DoorInteract)
			{
				if (scene.state.IsDefined("ClassRoom@Earsdropped"))
				{
					yield return conversationUI.Play("Earsdrop/AlreadyEarsdropped", gameObject);
					yield return null;
					yield break;
				}
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Glass/CombineWithDoor", gameObject);
				// The position is saved before the grab so that Place can return the glass to its
				// starting spot at the end.
				var glassLocation = transform.position;
				// Passes anchor's offset from the glass; for example, an anchor 0.1 units above
				// the glass gives (0, 0.1, 0).
				yield return mainCharacter.Grab(gameObject, anchor.transform.position - gameObject.transform.position);
				yield return mainCharacter.MoveTo(earsdropLocation);
				yield return mainCharacter.RotateTowards(earsdropLookAt.transform.position, 0);
				// Animator layer 1 is weighted to 0 for the sequence and set back to 1 after
				// Earsdrop/End.
				mainCharacter.GetComponent<Animator>().SetLayerWeight(1, 0);
				yield return mainCharacter.StartEarsdropping();
				float t = 0.0f;
				while (t < 1.0f)
				{
					t += Time.deltaTime;
					yield return null;
				}
				yield return conversationUI.Play("Earsdrop/Conversation", gameObject);
				yield return mainCharacter.EndEarsdropping();
				yield return conversationUI.Play("Earsdrop/End", gameObject);
				scene.state.Define("ClassRoom@Earsdropped", "1");
				mainCharacter.GetComponent<Animator>().SetLayerWeight(1, 1);
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.Place(glassLocation, gameObject);
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}
	}
}
