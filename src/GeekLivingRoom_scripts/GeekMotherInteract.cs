/*
 * Drives the mother character. Inspect plays a line. TalkTo brings both characters face to face
 * and plays a conversation; if that conversation is what first defines
 * "GeekLivingRoom@ShutElectricity", she walks to unplugSwitch, acts on it, plays a follow-up line
 * and returns to originalPosition.
 */
using UnityEngine;
using System.Collections;

namespace GeekLivingRoom
{
	public class GeekMotherInteract : CSInteractableObject {
		public CSWaypoint inspectLocation;
		public GameObject lookAtNormal;
		public CSWaypoint unplugLocation;
		public GameObject unplugSwitch;
		public CSWaypoint originalPosition;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.TalkTo;
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action==CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				
				yield return conversationUI.Play("GeekMother/Inspect", gameObject);
			}
			else if(action==CSInteractableActions.TalkTo)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);

				var motherController = this.GetComponent<CSCharacterController>();
				yield return motherController.RotateTowards(mainCharacter.gameObject, 0);
				
				print("Is defined: " + scene.state.IsDefined("GeekHome@PlayingGame"));
				// Sampled before the talk so the check below can tell a flag set during this
				// conversation from one set earlier. For example, undefined here and defined
				// afterward runs the unplug sequence, while a flag that was already set makes
				// later talks skip it.
				var wasShutEventDefined = scene.state.IsDefined("GeekLivingRoom@ShutElectricity");
				yield return conversationUI.Play("GeekMother/Talk", gameObject);
				
				if(!wasShutEventDefined && scene.state.IsDefined("GeekLivingRoom@ShutElectricity"))
				{
					yield return motherController.MoveTo(unplugLocation);
					yield return motherController.RotateTowards(unplugSwitch, 0);
					yield return motherController.PickUp(unplugSwitch);
					yield return conversationUI.Play("GeekMother/UnpluggedElectricity", gameObject);
					yield return motherController.MoveTo(originalPosition);
					yield return motherController.RotateTowards(lookAtNormal, 0);
				}
				else
				{
					// This turn is not yielded, so the coroutine does not wait for her to turn
					// back.
					motherController.RotateTowards(lookAtNormal, 0);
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
