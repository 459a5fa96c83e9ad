/*
 * Gives the first-floor table a single Inspect action, which walks to the waypoint, faces the
 * table and plays its conversation. Any other action falls back to the unknown response.
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{

public class TableInteract : CSInteractableObjectEx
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
            yield return mainCharacter.RotateTowards(gameObject, 0);
            yield return conversationUI.Play("Table/Inspect", gameObject);
        }
        else
        {
            yield return conversationUI.Play("Unknown", gameObject);
        }

        yield return null;
    }

}

}
