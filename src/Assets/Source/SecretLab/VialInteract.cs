/*
 * Gives the lab vial a single Inspect action. The character walks to the waypoint, faces the
 * world-space centre of the BoxCollider and plays the vial's conversation. Other actions get the
 * unknown response.
 */
using UnityEngine;
using System.Collections;

namespace SecretLab
{

public class VialInteract : CSInteractableObject
{
    public CSWaypoint location;

    public override CSInteractableActions GetAvailableActions()
    {
        return CSInteractableActions.Inspect;
    }

    public override IEnumerator PerformAction(CSInteractableActions action, object other)
    {
        if (action == CSInteractableActions.Inspect)
        {
            yield return mainCharacter.MoveTo(location);
            yield return mainCharacter.RotateTowards(gameObject.transform.TransformPoint(GetComponent<BoxCollider>().center), 0);
            yield return conversationUI.Play("Vial/Inspect", gameObject);
        }
        else
        {
            yield return conversationUI.Play("Unknown", gameObject);
        }

        yield return null;
    }

}

}
