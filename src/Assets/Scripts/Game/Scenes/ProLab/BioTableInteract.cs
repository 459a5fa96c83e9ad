/*
 * Handles inspecting and using the bio table. Both actions walk the main character to location,
 * turn toward the table and play their own conversation. Any other action plays "Unknown" in
 * place.
 */
using System.Collections;
using UnityEngine;


namespace ProLab
{
	public class BioTableInteract : CSInteractableObjectEx
	{
		public CSWaypoint location;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) 
			{
				yield return this.mainCharacter.MoveTo(this.location);
				// Faces the world-space centre of the table's BoxCollider, found by transforming
				// the collider's local centre. The object must carry a BoxCollider for this lookup
				// to work.
				yield return this.mainCharacter.RotateTowards(this.gameObject.transform.TransformPoint(this.GetComponent<BoxCollider>().center), 0);
				yield return this.conversationUI.Play ("BioTable/Inspect", this.gameObject);
			} 
			else if(action == CSInteractableActions.Use) 
			{
				yield return this.mainCharacter.MoveTo(this.location);
				yield return this.mainCharacter.RotateTowards(this.gameObject.transform.TransformPoint(this.GetComponent<BoxCollider>().center), 0);
				yield return this.conversationUI.Play ("BioTable/Use", this.gameObject);
			}
			else
			{
				yield return this.conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
