/*
 * Represents a hallway door that does not open here. Use walks the character to the inspect
 * waypoint, faces the door, plays the pick-up motion on the handle and then plays the shared
 * GenericLocked dialogue.
 */
using System.Collections;
using UnityEngine;

namespace HallRoom
{
    public class LockedDoorInteract : CSInteractableObject
    {
       public GameObject handle;

       public CSWaypoint inspectLocation;

       public string doorName;

        public override CSInteractableActions GetAvailableActions()
        {
            return (CSInteractableActions.Use);
        }

        /// <summary>
        /// Use is the only action handled; anything else plays the Unknown dialogue.
        /// </summary>
        public override IEnumerator PerformAction(CSInteractableActions action, object other)
        {
           if (action == CSInteractableActions.Use)
           {
               yield return mainCharacter.MoveTo(inspectLocation);
               yield return mainCharacter.RotateTowards(gameObject);
               yield return this.mainCharacter.PickUp(this.handle);
               yield return conversationUI.Play("GenericLocked", gameObject);
           }
           else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }

            yield return null;
        }

        /// <summary>
        /// Open and Close play the door clips by name on the object's animation component.
        /// </summary>
        public void Open()
        {
            animation.Play("DoorOpen2");
        }

        public void Close()
        {
            animation.Play("DoorClose2");
        }
    }
}
