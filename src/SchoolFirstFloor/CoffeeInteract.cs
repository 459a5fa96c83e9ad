/*
 * Handles the coffee cup used to send the NPC `mia` off to the toilet. Its persistent
 * `coffeeState` moves from Empty to Coffee through FillCup, which CookInteract calls. UseWith with
 * a CSLaxative turns Coffee into CoffeeWithLaxative. Use carries the cup to `coffeePutLocation`
 * and has `mia` drink it. With laxative she walks through the reception door to `womenWCLocation`
 * and disappears, the state becomes CoffeeNoMotive and a scene flag is set. Without it the cup is
 * returned and emptied. LoadData rebuilds the cup's visuals from the saved state and that flag.
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{
	public class CoffeeInteract : CSInteractableObjectEx
	{
		public	CSWaypoint	location;
		public	CSWaypoint	coffeeTargetLocation;

		public	CSWaypoint insideReceptionDoorLocation;
		public	GameObject	coffeePutLocation;
		public	CSCharacterController	mia;
		
		public	ReceptionistDoorInteract	receptionDoorInteract;
		
		public	CSWaypoint		miaOutsideReceptionLocation;	
		public	CSWaypoint		womenWCLocation;
		
		public	MoveToInteractEx	moveToInteractInterface;
		
		/// <summary>
		/// Empty means nothing to drink, and Coffee is plain coffee. CoffeeWithLaxative is the
		/// laced cup. CoffeeNoMotive is set after `mia` has drunk the laced cup, and LoadData then
		/// hides the cup.
		/// </summary>
		public enum CoffeeState
		{
			Empty,
			Coffee,
			CoffeeWithLaxative,
			CoffeeNoMotive
		}

		public	GameObject		contents;
		
		/// <summary>
		/// Marked as a state variable, and LoadData below rebuilds the visuals from its value after
		/// base.LoadData.
		/// </summary>
		[StateVariable]
		CoffeeState	coffeeState;

	
		/// <summary>
		/// CookInteract checks this so it fills only an empty cup.
		/// </summary>
		public bool CanFillCup() 
		{
			return coffeeState == CoffeeState.Empty;
		}
	
		/// <summary>
		/// Sets the state and shows `contents` together, so the visible liquid matches the state.
		/// </summary>
		public void FillCup()
		{
			coffeeState = CoffeeState.Coffee;
			contents.SetActive(true);
		}
	
		/// <summary>
		/// Runs base.LoadData first, so `coffeeState` holds the loaded value before it is read. Any
		/// non-empty state shows the liquid. Either CoffeeNoMotive or the "MiaWentToToilet" flag
		/// hides the whole cup.
		/// </summary>
		public override void LoadData() {
			base.LoadData();
			if (coffeeState != CoffeeState.Empty) {
				contents.SetActive(true);
			}
			if (coffeeState == CoffeeState.CoffeeNoMotive || scene.state.IsDefined("School1stFloor@MiaWentToToilet")) {
				gameObject.SetActive(false);
			}
		}
	
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
		}
	
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("Coffee/Inspect", this.gameObject);
			}
			else if(action == CSInteractableActions.UseWith)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				if (other is CSLaxative)
				{
					// Both failure cases use yield break, which skips the final yield and leaves
					// the state and inventory untouched.
					if (coffeeState == CoffeeState.Empty)
					{
						yield return conversationUI.Play("Coffee/MixWithLaxativeWhenEmptyFail", this.gameObject);
						yield break;
					}
					else if (coffeeState == CoffeeState.CoffeeWithLaxative )
					{
						yield return conversationUI.Play("Coffee/MixWithLaxativeAlreadyFilledFail", this.gameObject);
						yield break;
					}
					else {
						yield return conversationUI.Play("Coffee/MixWithLaxative", this.gameObject);
				
						yield return mainCharacter.PickUp(this.gameObject);
					
						// The state changes after the pick-up gesture, and the laxative leaves the
						// inventory only on this success path.
						coffeeState = CoffeeState.CoffeeWithLaxative; 
				
						yield return conversationUI.Play("Cook/NoticeLaxativeAdded", this.gameObject);
						
						// remove laxative from inventory
						scene.items.RemoveFromInventory("Laxative");
						scene.itemsUI.UpdateItems();
					}
				}
				else
				{
					yield return conversationUI.Play("Unknown", this.gameObject);
				}
			}
			else if(action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				
				if (coffeeState == CoffeeState.CoffeeNoMotive) // coffee with laxative was already served
				{
					yield return conversationUI.Play("Coffee/UseNoMotive", this.gameObject);
					yield break;
				}
				else if (coffeeState == CoffeeState.Empty)
				{
					yield return conversationUI.Play("Coffee/UseEmptyFail", this.gameObject);
					yield break;
				}

				// The cup's position is recorded before it moves, so the no-laxative path can put
				// it back on the same spot.
				var startPosition = this.transform.position;
				
				yield return conversationUI.Play("Coffee/Use", this.gameObject);
				// The offset is the "GrabAnchor" child's position relative to the cup's pivot, so
				// the character holds the cup at that anchor.
				yield return mainCharacter.Grab(this.gameObject, transform.FindChild("GrabAnchor").transform.position - transform.position);
				yield return mainCharacter.MoveTo(coffeeTargetLocation);
								
				yield return mainCharacter.RotateTowards(coffeePutLocation);
				yield return mainCharacter.Place(coffeePutLocation.transform.position, null, false);

				yield return conversationUI.Play("Coffee/OfferToMia", this.gameObject);
				
				// The callback hides `contents` during the drinking animation, so the cup appears
				// empty afterward whichever branch follows.
				yield return mia.DrinkFromGlass2(this.gameObject, new System.Action(() => { contents.SetActive(false); }), transform.FindChild("GrabAnchor").transform.position - transform.position);
				yield return new WaitForSeconds(2.0f);
				
				// The outcome is decided by the state set earlier through UseWith; the drink
				// itself does not change it.
				if (coffeeState == CoffeeState.CoffeeWithLaxative) // mia drank the coffee and had to go to a toilet
				{
					// `mia` starts on the "Reception" navigator to reach the inside of the
					// reception door. The navigator switches to "School" before she walks out to
					// the corridor and the toilet.
					moveToInteractInterface.SwitchToNavigator("Reception");
					yield return mia.MoveTo(insideReceptionDoorLocation);
					receptionDoorInteract.GetComponent<Animation>().Play("DoorOpen2");
					yield return new WaitForSeconds(0.7f);

					moveToInteractInterface.SwitchToNavigator("School");
					yield return mia.MoveTo(miaOutsideReceptionLocation);
					yield return mia.MoveTo(womenWCLocation);
					receptionDoorInteract.GetComponent<Animation>().Play("DoorClose2");
					
					mia.gameObject.SetActive(false);
					coffeeState = CoffeeState.CoffeeNoMotive;
				
					// The scene-state flag is what LoadData checks, so the cup stays hidden after
					// a reload; disabling the collider stops any further clicks this session.
					scene.state.DefineOrIncrement("School1stFloor@MiaWentToToilet");
					collider.enabled = false;
					yield return null;
				}
				else // no laxative in the coffee
				{
					yield return conversationUI.Play("Coffee/MiaThanksForCoffee", this.gameObject);
					
					yield return mainCharacter.Grab(this.gameObject, transform.FindChild("GrabAnchor").transform.position - transform.position);
					yield return mainCharacter.MoveTo(location);
					yield return mainCharacter.Place(startPosition, null, false);
					// Resetting to Empty lets the cook refill the cup, so the plain-coffee attempt
					// can be repeated.
					coffeeState = CoffeeState.Empty;
				}
				yield return null;
 			}
			else
			{	
				yield return conversationUI.Play("Unknown", this.gameObject);
			}
			
			yield return null;
		}
	}
}
