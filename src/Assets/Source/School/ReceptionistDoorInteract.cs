/*
 * Handles a door that can be used from either side of the reception. The navigator interface tells
 * which side the character is on: "School" means outside and any other name means inside. Inspect
 * and Use walk to the waypoint and handle on that side. Use opens the door only once the
 * MiaWentToToilet flag is set. It then plays the open animation, switches the navigator to the
 * other side, walks to the opposite waypoint and plays the close animation. Without the flag it
 * plays the refusal conversation.
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{

public class ReceptionistDoorInteract : CSInteractableObjectEx
{
    public CSWaypoint location;

    public GameObject handle;
    public GameObject insideHandle;
    public CSWaypoint insideLocation;

    public MoveToInteractEx navigatorInterface;

    public override CSInteractableActions GetAvailableActions()
    {
        return CSInteractableActions.Use;
    }

    public override IEnumerator PerformAction(CSInteractableActions action, object other)
    {

        if (action == CSInteractableActions.Inspect)
        {
			if (navigatorInterface.selectedNavigatorName == "School")
			{
            	yield return mainCharacter.MoveTo(location);
            	yield return mainCharacter.RotateTowards(handle, 0);
			}
			else
			{
	            yield return mainCharacter.MoveTo(insideLocation);
				yield return mainCharacter.RotateTowards(insideHandle, 0);
			}
           
            yield return conversationUI.Play("ReceptionDoor/Inspect", gameObject);
        }
        else if (action == CSInteractableActions.Use)
        {
			// This is true for any navigator name other than School, including null.
			bool isInside = navigatorInterface.selectedNavigatorName == "School" ? false : true;

			if (!isInside)
			{
            	yield return mainCharacter.MoveTo(location);
            	yield return mainCharacter.RotateTowards(handle, 0);
			}
			else
			{
	            yield return mainCharacter.MoveTo(insideLocation);
				yield return mainCharacter.RotateTowards(insideHandle, 0);
			}

            if (scene.state.IsDefined("School1stFloor@MiaWentToToilet"))
            {
				yield return mainCharacter.PickUp(isInside ? insideHandle : handle);
				Animation animation = GetComponent<Animation>();
				// Each animation is polled every frame until it stops playing, so the walk through
				// starts only after the door is fully open and the routine ends after it has
				// closed.
				animation.Play("DoorOpen2");
            	while (animation.isPlaying) yield return null;

				if (isInside)
				{
			        navigatorInterface.SwitchToNavigator("School");
           			yield return mainCharacter.MoveTo(location);
				}
				else
				{
			        navigatorInterface.SwitchToNavigator("Reception");
            		yield return mainCharacter.MoveTo(insideLocation);
				}

	 	        animation.Play("DoorClose2");
            	while (animation.isPlaying) yield return null;
            }
            else
            {
                yield return conversationUI.Play("ReceptionDoor/FailToUse", gameObject);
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
