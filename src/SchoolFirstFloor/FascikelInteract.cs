/*
 * Handles Inspect and Use on this object. Each one walks the character to `location`, faces the
 * object and plays its line, and any other action plays "Unknown".
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{
	public class FascikelInteract : CSInteractableObjectEx
	{
		public	CSWaypoint	location;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}
	
		/// <summary>
		/// There is no state or inventory change here; every branch only moves the character and
		/// plays conversation lines.
		/// </summary>
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("Fascikel/Inspect", this.gameObject);				
			}
			else if(action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("Fascikel/Use", this.gameObject);								
			}			
			else
			{	
				yield return conversationUI.Play("Unknown", this.gameObject);
			}
			
			yield return null;
		}
	}
}
