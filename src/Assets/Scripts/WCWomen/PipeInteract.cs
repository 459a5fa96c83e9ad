/*
 * A pipe whose Use action turns a water particle system on or off. isWaterOn starts false and
 * flips on each Use. The first Use plays "Pipe/UseOpen", has the character take the handle and
 * starts the water; the next plays "Pipe/UseClose" and stops it.
 */
using UnityEngine;
using System.Collections;

namespace WCWomen
{
    public class PipeInteract : CSInteractableObject
    {
        public CSWaypoint location;
        public GameObject handle;
        public ParticleSystem water;

        private bool isWaterOn = false;
        
        public override CSInteractableActions GetAvailableActions ()
        {
            return CSInteractableActions.Inspect | CSInteractableActions.Use;
        }
                
        public override IEnumerator PerformAction (CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(gameObject);

                yield return conversationUI.Play("Pipe/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(gameObject);

                // The line is chosen from the flag's old value before the handle is taken, so it
                // names the action about to happen.
                if (! isWaterOn)
                {
                    yield return conversationUI.Play("Pipe/UseOpen", gameObject);
                }
                else
                {
                    yield return conversationUI.Play("Pipe/UseClose", gameObject);
                }
                yield return mainCharacter.PickUp(handle);
                
                // The particle system changes only after PickUp returns, and the flag flips last,
                // so the next Use picks the opposite line and action.
                if (isWaterOn)
                {
                    water.Stop();
                }
                else
                {
                    water.Play();
                }
                isWaterOn = !isWaterOn;

                yield return null;
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }
            yield return null;
        }
    }
}
