/*
 * Makes this object inspectable and usable. Both actions walk the character to the waypoint in
 * front of it, face it and play the inspect or use dialogue; nothing else in the scene changes.
 */
using System.Collections;

namespace JanitorsQuarters
{
    public class BorMachinaInteract : CSInteractableObject
    {
        public CSWaypoint location; // front of the object

        public override CSInteractableActions GetAvailableActions()
        {
            return (CSInteractableActions.Inspect | CSInteractableActions.Use);
        }

        /// <summary>
        /// Any other action is answered with the Unknown dialogue, and each step waits for the
        /// previous one.
        /// </summary>
        public override IEnumerator PerformAction(CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(this.location);
                yield return mainCharacter.RotateTowards(this.gameObject);
                yield return conversationUI.Play("Drillmachine/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(this.location);
                yield return mainCharacter.RotateTowards(this.gameObject);
                yield return conversationUI.Play("Drillmachine/Use", gameObject);
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }


            // One more frame passes before the coroutine ends.
            yield return null;
        }
    }
}
