/*
 * Toggles a group of lights, starting in the on state. Each Use walks the character to the switch
 * and plays the line for the new state, then sets lightsOn and enables or disables every Light in
 * the array to match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LaboratoryRoom
{
	public class LightSwitchInteract : CSInteractableObject
	{
		public CSWaypoint inspectLocation;
		public Light[] lights;
		public string lightOnLightmaps;
		public string lightsOffLightmaps;
		private bool lightsOn = true;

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
				yield return conversationUI.Play("LightSwitch/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0f);
				// The line plays before the lights change, so the player hears it with the old
				// lighting still in place.
				if (!lightsOn)
				{
					yield return conversationUI.Play("LightSwitch/UseOn", gameObject);
					
					lightsOn = true;
					
					for (int i = 0; i < lights.Length; i++)
					{
						lights[i].enabled = true;
					}
				}
				else
				{
					yield return conversationUI.Play("LightSwitch/UseOff", gameObject);
					
					lightsOn = false;
					
					for (int i = 0; i < lights.Length; i++)
					{
						lights[i].enabled = false;
					}
				}
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
		}
	}
}
