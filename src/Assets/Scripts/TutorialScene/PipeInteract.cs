/*
 * A pipe whose Use action toggles a water particle system. The state lives only in isWaterPouring,
 * which starts false. The first Use plays "Pipe/Use", has the character reach for the "OpenPivot"
 * child and starts the water; the next Use skips the line, reaches again and stops it.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScene
{
    public class PipeInteract : CSInteractableObject
    {
        public CSWaypoint location;
        public GameObject water;
        
        public override CSInteractableActions GetAvailableActions ()
        {
            return CSInteractableActions.Inspect | CSInteractableActions.Use;
        }

        /// <summary>
        /// Flipped at the end of every Use, so odd-numbered Uses start the water and even-numbered
        /// ones stop it.
        /// </summary>
        private bool isWaterPouring = false;
                
        public override IEnumerator PerformAction (CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(transform.TransformPoint(GetComponent<BoxCollider>().center));

                yield return conversationUI.Play("Pipe/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(transform.TransformPoint(GetComponent<BoxCollider>().center));
                if (! isWaterPouring)
                {
                    yield return conversationUI.Play("Pipe/Use", gameObject);
                }
                // The particle system changes only after PickUp on the "OpenPivot" child returns,
                // so the water reacts after the reach.
                yield return mainCharacter.PickUp(transform.FindChild("OpenPivot").gameObject);
                
                if (isWaterPouring)
                {
                    water.particleSystem.Stop();
                }
                else
                {
                    water.particleSystem.Play();
                }
                isWaterPouring = !isWaterPouring;
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }
            yield return null;
        }
    }
}
