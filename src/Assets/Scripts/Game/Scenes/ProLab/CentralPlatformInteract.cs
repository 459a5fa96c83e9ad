/*
 * Gives the central platform inspect and use responses. Each walks the main character to location,
 * turns them toward the platform and plays the matching conversation. Any other action plays
 * "Unknown" without moving.
 */
using System.Collections;
using UnityEngine;


namespace ProLab
{
	public class CentralPlatformInteract : CSInteractableObjectEx
	{
		public CSWaypoint location;

		/// <summary>
		/// Inspect and Use are combined as bit flags, and PerformAction tests one action per call.
		/// </summary>
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) 
			{
				yield return this.mainCharacter.MoveTo(location);
				yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
				yield return this.conversationUI.Play ("CentralPlatform/Inspect", this.gameObject);
			} 
			else if(action == CSInteractableActions.Use) 
			{
				yield return this.mainCharacter.MoveTo(location);
				yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
				yield return this.conversationUI.Play ("CentralPlatform/Use", this.gameObject);
			}
			else
			{
				yield return this.conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
