/*
 * Handles the janitor's room exit door. Use walks up, faces the door, grabs the handle and plays
 * the open clip. Once the character has walked to the inner waypoint, it loads the School1stFloor
 * scene.
 */
using System.Collections;
using UnityEngine;

namespace JanitorsQuarters
{
    public class DoorInteract : CSInteractableObject
    {
        public CSWaypoint location;
        public CSWaypoint inLocation;
        public GameObject handle;

        public override CSInteractableActions GetAvailableActions()
        {
            return (CSInteractableActions.Use);
        }

        public override IEnumerator PerformAction(CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(gameObject);
                yield return mainCharacter.PickUp(handle);
                
                animation.Play("DoorOpen2");

                // This walk is awaited, so the scene changes only after the character reaches
                // inLocation, and the open clip plays during the walk.
                yield return mainCharacter.MoveTo(inLocation);
                
                yield return scene.LoadNewScene("School1stFloor");
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }

            yield return null;
        }
    }
}
