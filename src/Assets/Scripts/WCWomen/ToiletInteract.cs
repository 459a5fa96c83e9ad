/*
 * A toilet in the WCWomen scene that the player can inspect or use. Both actions walk the main
 * character to the location waypoint, face the toilet and play the matching "Toilet/..." line;
 * other actions play "Unknown".
 */
using UnityEngine;
using System.Collections;

namespace WCWomen
{
    public class ToiletInteract : CSInteractableObject
    {
        public CSWaypoint location;
        
        public override CSInteractableActions GetAvailableActions ()
        {
            return CSInteractableActions.Inspect | CSInteractableActions.Use;
        }
                
        public override IEnumerator PerformAction (CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                // Faces the object's transform itself rather than a BoxCollider center, so this
                // object needs no BoxCollider.
                yield return mainCharacter.RotateTowards(gameObject);

                yield return conversationUI.Play("Toilet/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(gameObject);

                yield return conversationUI.Play("Toilet/Use", gameObject);
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }
            yield return null;
        }
    }
}
