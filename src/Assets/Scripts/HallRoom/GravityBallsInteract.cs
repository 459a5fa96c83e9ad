/*
 * Offers only Inspect on the gravity balls: the character walks to the waypoint, turns toward the
 * object and plays the inspect conversation.
 */
using System.Collections;

namespace HallRoom
{
    public class GravityBallsInteract : CSInteractableObject
    {
        public CSWaypoint location;
        public override CSInteractableActions GetAvailableActions()
        {
            return (CSInteractableActions.Inspect);
        }

        /// <summary>
        /// Any request other than Inspect plays the Unknown dialogue, and one null yield ends the
        /// coroutine a frame later.
        /// </summary>
        public override IEnumerator PerformAction(CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(this.gameObject);
                // play the conversation
                yield return conversationUI.Play("GravityBalls/Inspect", gameObject);
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }

            yield return null;
        }
    }
}
