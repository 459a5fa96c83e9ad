/*
 * A canister that offers only Inspect. The main character walks to the location waypoint, faces
 * the canister and plays "Canister/Inspect"; any other action plays "Unknown".
 */
using UnityEngine;
using System.Collections;

namespace WaterSupplyCenter
{
    public class CanisterInteract : CSInteractableObject
    {
        public CSWaypoint location;
        
        public override CSInteractableActions GetAvailableActions ()
        {
            // Returns the Inspect flag alone, so no other action is offered for the canister.
            return CSInteractableActions.Inspect;
        }
                
        public override IEnumerator PerformAction (CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(gameObject);

                yield return conversationUI.Play("Canister/Inspect", gameObject);
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }
            yield return null;
        }
    }
}
