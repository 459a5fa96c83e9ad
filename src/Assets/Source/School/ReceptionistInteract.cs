/*
 * Makes the receptionist inspectable and able to be talked to. Each action walks to the waypoint,
 * faces her and plays a conversation, and any other action plays the unknown response. If scene
 * data loads with the MiaWentToToilet flag already set, the whole object is deactivated.
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{

public class ReceptionistInteract : CSInteractableObjectEx
{
    public CSWaypoint location;

    public override void LoadData()
    {
		// Base loading runs first, and then the flag check decides whether the object stays
		// active.
		base.LoadData();

        if (scene.state.IsDefined("School1stFloor@MiaWentToToilet"))
        {
            gameObject.SetActive(false);
        }
    }

    public override CSInteractableActions GetAvailableActions()
    {
        return CSInteractableActions.Inspect | CSInteractableActions.TalkTo;
    }

    public override IEnumerator PerformAction(CSInteractableActions action, object other)
    {
        if (action == CSInteractableActions.Inspect)
        {
            yield return mainCharacter.MoveTo(location);
            yield return mainCharacter.RotateTowards(gameObject, 0);
            yield return conversationUI.Play("Receptionist/Inspect", gameObject);
        }
        else if (action == CSInteractableActions.TalkTo)
        {
            yield return mainCharacter.MoveTo(location);
            yield return mainCharacter.RotateTowards(gameObject, 0);
			yield return conversationUI.Play("Receptionist/Talk", gameObject);
		}
        else
        {
            yield return conversationUI.Play("Unknown", gameObject);
        }

        yield return null;
    }

}

}
