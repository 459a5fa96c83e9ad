/*
 * Lets the player inspect the burner and turn its flame on or off. The flame object is shown or
 * hidden to match a private flag, and IsBurnerFlamed exposes that flag to the measuring cup's
 * heating step. On load, the burner is switched on only once scene state records that the
 * equipment was found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LaboratoryRoom
{
	public class BunsenBurnerInteract : CSInteractableObject
	{
		public CSWaypoint inspectLocation;
		public GameObject flame;
		
		private bool isFlamed = false;
		
		public bool IsBurnerFlamed()
		{
			return isFlamed;
		}
		
		public override void LoadData()
		{
			base.LoadData();
			
			if (scene.state.IsDefined("LaboratoryScene@EquipmentFound"))
			{
				gameObject.SetActive(true);
			}
		}
		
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
				yield return conversationUI.Play("BunsenBurner/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0f);
				// The line is chosen from the state before the toggle. For example, an unlit
				// burner plays "UseOn", then the flag becomes true and the flame appears.
				if (!isFlamed)
				{
					yield return conversationUI.Play("BunsenBurner/UseOn", gameObject);
				}
				else
				{
					yield return conversationUI.Play("BunsenBurner/UseOff", gameObject);
				}
				yield return mainCharacter.PickUp(gameObject);
				isFlamed = !isFlamed;
				flame.SetActive(isFlamed);
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}
	}
}
