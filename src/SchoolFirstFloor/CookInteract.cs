/*
 * Handles Inspect and TalkTo on the cook. After the Talk line it checks a scene flag, presumably
 * set during that conversation. If the flag is present, it clears the flag and has the cook fill
 * `coffee`, but only when the cup is empty. Otherwise a failure line plays.
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{
	public class CookInteract : CSInteractableObjectEx
	{
		public	CSWaypoint	location;
		public	CoffeeInteract	coffee;
		
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.TalkTo;
		}
	
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("Cook/Inspect", this.gameObject);				
			}
			else if(action == CSInteractableActions.TalkTo)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("Cook/Talk", this.gameObject);
				// The flag is cleared before the result is known, so each definition of it allows
				// exactly one fill attempt, whether or not it succeeds.
				if (scene.state.IsDefined("School1stFloor@CookTryAddCoffee"))
				{
					scene.state.Undef("School1stFloor@CookTryAddCoffee");	
					if (!coffee.CanFillCup())
					{
						yield return conversationUI.Play("Cook/FailAddCoffee", this.gameObject);
						yield break;
					}
					// The cook's own CSCharacterController performs the pick-up gesture toward the
					// cup; FillCup then sets its state to Coffee and shows the liquid.
					yield return this.GetComponent<CSCharacterController>().PickUp(coffee.gameObject);
					coffee.FillCup();
					yield return null;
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
