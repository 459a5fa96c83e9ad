/*
 * Handles Inspect, Use and UseWith on supply boxes. Only UseWith with a CSCrowbar does more than
 * play a line. It runs the character's crushing animation, plays a second line, then adds
 * "Vaccine" to the inventory and refreshes the items UI. Each branch first walks to `location` and
 * faces the boxes, and anything unmatched plays "Unknown".
 */
using UnityEngine;
using System.Collections;

namespace SchoolBackyardForward {
	public class SupplyBoxesInteract : CSInteractableObject {

		public CSWaypoint location;
		public override CSInteractableActions GetAvailableActions() {
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("SupplyBox/Use", this.gameObject);
			}
			else if(action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("SupplyBox/Inspect", this.gameObject);
			}
			else if(action == CSInteractableActions.UseWith)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				// The branch depends only on the runtime type of `other`, so any CSCrowbar
				// instance qualifies.
				if (other is CSCrowbar) 
				{
					yield return conversationUI.Play("SupplyBox/UseWithCrowbar", this.gameObject);
					
					Animator cbAnimator = mainCharacter.GetComponent<Animator>();
					
					// The bool is cleared as soon as "Base Layer.CrushingBoxes" has started, so
					// the state plays once. Unlike the wardrobe, this code does not wait for Idle
					// before the next line.
					cbAnimator.SetBool("CrushingBoxes", true);
					yield return mainCharacter.WaitForAnimationStart("Base Layer.CrushingBoxes");
					cbAnimator.SetBool("CrushingBoxes", false);
					yield return conversationUI.Play("SupplyBox/UseWithCrowbar2", this.gameObject);
					// The item is added with no inventory check, so each successful prying calls
					// AddToInventory("Vaccine") again.
					scene.items.AddToInventory("Vaccine");
					scene.itemsUI.UpdateItems();
				}
				else
				{
					yield return conversationUI.Play("Unknown", this.gameObject);
				}
			}			
			else
			{
				yield return conversationUI.Play("Unknown", this.gameObject);
			}
			
			yield return null;
		}
	}
}
