/*
 * The toothpaste offers only Inspect, which walks to the location waypoint, faces the collider's
 * center and plays "Toothpaste/Inspect"; any other action plays "Unknown". Combining it with the
 * toothbrush is handled by ToothbrushInteract, which checks for this type as the other object.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScene
{
    public class ToothpasteInteract : CSInteractableObject
    {
        public CSWaypoint location;
        
        public override CSInteractableActions GetAvailableActions ()
        {
            return CSInteractableActions.Inspect;
        }

        public override IEnumerator PerformAction (CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(transform.TransformPoint(GetComponent<BoxCollider>().center));
                yield return conversationUI.Play("Toothpaste/Inspect", gameObject);
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }
            yield return null;
        }
    }
}
