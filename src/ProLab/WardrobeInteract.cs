/*
 * Handles Inspect, Use and UseWith on a wardrobe. The character faces the centre of the wardrobe's
 * BoxCollider rather than its pivot. Prying it with a CSCrowbar plays a crushing animation on the
 * character, opens the wardrobe clip, grants "IDCard" at most once and closes the clip. The
 * closing line differs depending on whether the card was already held. Items other than the
 * crowbar get "Unknown".
 */
using UnityEngine;
using System.Collections;

namespace ProLab {

	/// <summary>
	/// Wardrobe interact.
	/// </summary>
	public class WardrobeInteract : CSInteractableObjectEx {

		public CSWaypoint location;

		/// <summary>
		/// This serialized field hides the inherited `animation` property, so the clips come from
		/// whatever Animation is assigned here.
		/// </summary>
		public Animation animation;

		public GameObject handle;

		public override CSInteractableActions GetAvailableActions() {
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other) {
			if(action == CSInteractableActions.Inspect) {
				yield return mainCharacter.MoveTo(location);
				// Turns toward the BoxCollider centre converted to world space, so the character
				// faces the middle of the cabinet. If the collider is not a BoxCollider, the cast
				// yields null and `.center` throws.
				yield return mainCharacter.RotateTowards(transform.TransformPoint((collider as BoxCollider).center));			
				yield return conversationUI.Play("Wardrobe/Inspect", this.gameObject);				
			} else if(action == CSInteractableActions.UseWith) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(transform.TransformPoint((collider as BoxCollider).center));			
				if (other is CSCrowbar)  {
					yield return conversationUI.Play("Wardrobe/UseWithCrowbar", this.gameObject);

					// The bool is set to enter the crushing state and is cleared once that state
					// starts, so the state is not re-entered. The code then waits for "Base
					// Layer.Idle" so the prying motion ends before the doors open.
					Animator cbAnimator = mainCharacter.GetComponent<Animator>();

					cbAnimator.SetBool("CrushingBoxes", true);		
					yield return mainCharacter.WaitForAnimationStart("Base Layer.CrushingBoxes");
					cbAnimator.SetBool("CrushingBoxes", false);
					yield return mainCharacter.WaitForAnimationStart("Base Layer.Idle");
					
					animation.Play("WardrobeOpen");
					while(animation.isPlaying) yield return null;
				
					yield return mainCharacter.PickUp(handle);
					
					// The check runs before the add, so a second prying adds no duplicate card and
					// selects the "AlreadyLooted" line at the end.
					bool hadIDCard = scene.items.HasInInventory("IDCard");
					
					if (!hadIDCard) {
						scene.items.AddToInventory("IDCard");
						// The items UI is refreshed right after the inventory change, so the new
						// card appears before the wardrobe closes.
						scene.itemsUI.UpdateItems();
					}
					
					animation.Play("WardrobeClose");
					while(animation.isPlaying) yield return null;
					
					if (!hadIDCard) {
						yield return conversationUI.Play("Wardrobe/UseWithCrowbarAfter", this.gameObject);				
					} else {
						yield return conversationUI.Play("Wardrobe/UseWithCrowbarAfterAlreadyLooted", this.gameObject);				
					}
				} else {
					yield return conversationUI.Play("Unknown", this.gameObject);				
				}
			} else if(action == CSInteractableActions.Use) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(transform.TransformPoint((collider as BoxCollider).center));			
				yield return conversationUI.Play("Wardrobe/Use", this.gameObject);				
			} else {	
				yield return conversationUI.Play("Unknown", this.gameObject);
			}
			
			yield return null;
		}
			
	}
}
