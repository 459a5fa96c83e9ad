/*
 * Makes the tutorial pipe interactable, with Inspect, Use and CombineWith. Use walks over, calls
 * PickUp on the pipe and toggles the water particle object. Combining it with the glass walks to
 * the glass, grabs it, brings it back to the pipe and then loads the main menu. Combining it with
 * anything else plays the unknown response.
 */
using UnityEngine;
using System.Collections;

namespace Tutorial
{

public class PipeInteract : CSInteractableObject
{
    public CSWaypoint inspectLocation;

    public ParticleSystem water;

    public override CSInteractableActions GetAvailableActions()
    {
        return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.CombineWith;
    }

    public override IEnumerator PerformAction(CSInteractableActions action, object other)
    {
        if (action == CSInteractableActions.Inspect)
        {
            yield return mainCharacter.MoveTo(inspectLocation);
            yield return mainCharacter.RotateTowards(gameObject, 0);
            yield return conversationUI.Play("Pipe/Inspect", gameObject);
        }
        else if (action == CSInteractableActions.Use)
        {
            yield return mainCharacter.MoveTo(inspectLocation);
            yield return mainCharacter.RotateTowards(gameObject, 0);
            yield return mainCharacter.PickUp(gameObject);
            // Flips the water object's active state, so each Use switches the water between on and
            // off.
            if (water.gameObject.activeSelf)
            {
                water.gameObject.SetActive(false);
            }
            else
            {
                water.gameObject.SetActive(true);
            }
            yield return conversationUI.Play("Pipe/Use", gameObject);
        }
        else if (action == CSInteractableActions.CombineWith)
        {
            // The type check picks the branch, so the cast below cannot produce null once it
            // passes.
            if (other is GlassInteract)
            {
                yield return conversationUI.Play("Pipe/Success", gameObject);

                GlassInteract glass = other as GlassInteract;
                yield return mainCharacter.MoveTo(glass.inspectLocation);
                yield return mainCharacter.RotateTowards(glass.gameObject, 0);
                yield return mainCharacter.Grab(glass.gameObject, -glass.holdPivot.transform.localPosition);
                yield return mainCharacter.MoveTo(inspectLocation);

                Application.LoadLevel("Main Menu");
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
                // Leaves without the final one-frame yield.
                yield break;
            }
        }
        else
        {
            yield return conversationUI.Play("Unknown", gameObject);
        }

        yield return null;
    }

}

}
