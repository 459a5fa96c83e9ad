/*
 * Gives the bio capsule inspect and use responses. Each walks the main character to location,
 * turns them toward the capsule and plays the matching conversation. Other actions get "Unknown"
 * with no walk.
 */
using System.Collections;
using UnityEngine;


namespace ProLab
{
	public class CapsuleBioInteract : CSInteractableObjectEx
	{
		public CSWaypoint location;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		/// <summary>
		/// Actions are compared with ==, so a value with more than one flag set falls through to
		/// the "Unknown" branch.
		/// </summary>
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) 
			{
				yield return this.mainCharacter.MoveTo(location);
				yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
				yield return this.conversationUI.Play ("CapsuleBio/Inspect", this.gameObject);
			} 
			else if(action == CSInteractableActions.Use) 
			{
				yield return this.mainCharacter.MoveTo(location);
				yield return this.mainCharacter.RotateTowards(this.gameObject, 0);
				yield return this.conversationUI.Play ("CapsuleBio/Use", this.gameObject);
			}
			else
			{
				yield return this.conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
