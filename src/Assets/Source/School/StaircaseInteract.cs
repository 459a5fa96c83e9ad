/*
 * Lets the player use the staircase. Use walks the main character to endLocation with no
 * conversation and no turn, and other actions play the unknown response.
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{

public class StaircaseInteract : CSInteractableObjectEx
{
    public CSWaypoint endLocation;

    public override CSInteractableActions GetAvailableActions()
    {
        return CSInteractableActions.Use;
    }

    public override IEnumerator PerformAction(CSInteractableActions action, object other)
    {
        if (action == CSInteractableActions.Use)
        {
            yield return mainCharacter.MoveTo(endLocation);
        }
        else
        {
            yield return conversationUI.Play("Unknown", gameObject);
        }

        yield return null;
    }

}

}
