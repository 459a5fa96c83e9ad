/*
 * Gives the sofa two dialogue actions, Inspect and Use. Each walks the character to the same
 * waypoint and turns it toward the sofa before playing its own conversation.
 */
using System.Collections;

namespace HallRoom
{
    public class SofaInteract : CSInteractableObject
    {
        public CSWaypoint location;
        /// <summary>
        /// The combined flags list what can be offered, and PerformAction still sends anything else
        /// to the Unknown dialogue.
        /// </summary>
        public override CSInteractableActions GetAvailableActions()
        {
            return (CSInteractableActions.Inspect | CSInteractableActions.Use);
        }

        public override IEnumerator PerformAction(CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(this.gameObject);
                // play the conversation
                yield return conversationUI.Play("Sofa/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(this.gameObject);
                // play the conversation
                yield return conversationUI.Play("Sofa/Use", gameObject);
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }

            // One extra frame passes before the coroutine ends.
            yield return null;
        }
    }
}
