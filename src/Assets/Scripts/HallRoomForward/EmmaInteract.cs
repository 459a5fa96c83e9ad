/*
 * Offers Inspect and TalkTo on this character. Both walk the player to one waypoint and face the
 * object, then play the inspect or talk dialogue.
 */
using System.Collections;

namespace HallRoomForward
{
    public class EmmaInteract : CSInteractableObject
    {
        public CSWaypoint location;

        public override CSInteractableActions GetAvailableActions()
        {
            // TalkTo takes the place of Use here, so a Use request reaches the Unknown branch.
            return (CSInteractableActions.Inspect | CSInteractableActions.TalkTo);
        }

        public override IEnumerator PerformAction(CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(this.gameObject);
                // play the conversation
                yield return conversationUI.Play("EmmaFox/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.TalkTo)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(this.gameObject);
                yield return conversationUI.Play("EmmaFox/Talk", gameObject);
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }

            // The last null yield adds one frame before the coroutine finishes.
            yield return null;
        }
    }
}
