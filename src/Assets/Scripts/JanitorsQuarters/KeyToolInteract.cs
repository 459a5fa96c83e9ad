/*
 * Lets the key tool be inspected or used. Either way the character walks to the tool's waypoint,
 * faces it and plays the matching conversation, with no change to inventory or scene.
 */
using System.Collections;
using UnityEngine;

namespace JanitorsQuarters
{
    public class KeyToolInteract : CSInteractableObject
    {
        public CSWaypoint location;

        public override CSInteractableActions GetAvailableActions()
        {
            return (CSInteractableActions.Inspect | CSInteractableActions.Use);
        }

        /// <summary>
        /// Actions other than Inspect and Use only play the Unknown dialogue, and the steps run
        /// strictly in order.
        /// </summary>
        public override IEnumerator PerformAction(CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(this.gameObject);
                yield return conversationUI.Play("KeyTool/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(this.gameObject);
                yield return conversationUI.Play("KeyTool/Use", gameObject);
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }
            yield return null;
        }
    }
}
