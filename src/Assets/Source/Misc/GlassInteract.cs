/*
 * Makes the tutorial glass interactable. Inspect and Use walk to inspectLocation, face the glass
 * and play their conversations, while other actions play the unknown response. PipeInteract also
 * reads inspectLocation and holdPivot when the glass is combined with the pipe.
 */
using UnityEngine;
using System.Collections;

namespace Tutorial
{

public class GlassInteract : CSInteractableObject
{
    public CSWaypoint inspectLocation;
    public GameObject holdPivot;

    public override CSInteractableActions GetAvailableActions()
    {
        return CSInteractableActions.Inspect | CSInteractableActions.Use;
    }

    public override IEnumerator PerformAction(CSInteractableActions action, object other)
    {
        if (action == CSInteractableActions.Inspect)
        {
            yield return mainCharacter.MoveTo(inspectLocation);
            yield return mainCharacter.RotateTowards(gameObject, 0);
            yield return conversationUI.Play("Glass/Inspect", gameObject);
        }
        else if (action == CSInteractableActions.Use)
        {
            yield return mainCharacter.MoveTo(inspectLocation);
            yield return mainCharacter.RotateTowards(gameObject, 0);
            yield return conversationUI.Play("Glass/Use", gameObject);
        }
        else
        {
            yield return conversationUI.Play("Unknown", gameObject);
        }

        yield return null;
    }
}

}
