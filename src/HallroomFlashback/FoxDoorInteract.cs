/*
 * Handles the cabinet door in the flashback hallway. Inspect walks up and plays dialogue. Use
 * grabs the handle, plays the use dialogue and opens the door. It waits half a second, sets the
 * character walking in and waits one second, then loads the Cabinet scene.
 */
using System.Collections;
using UnityEngine;

namespace HallRoomFlashback
{
    public class FoxDoorInteract : CSInteractableObject
    {
        public CSWaypoint location;

        public GameObject targetHandle;
        public CSWaypoint locationIn;

        public override CSInteractableActions GetAvailableActions()
        {
            return (CSInteractableActions.Inspect | CSInteractableActions.Use);
        }

        public override IEnumerator PerformAction(CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(this.gameObject);
                // play the conversation
                yield return conversationUI.Play("CabinetB/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(this.targetHandle);
                yield return mainCharacter.PickUp(this.targetHandle);
                yield return conversationUI.Play("CabinetB/Use", gameObject);
                
                animation.Play("DoorOpen2");

                // Half a second of summed frame time passes before the walk; at 60 frames per
                // second that is about 30 frames.
                var t = 0.0f;
                while (t < 0.5f)
                {
                    t += Time.deltaTime;
                    yield return null;
                }

                // Not yielded, so the coroutine goes on to the one-second wait and loads the scene
                // when it ends, wherever the character is.
                mainCharacter.MoveTo(locationIn);

                t = 0.0f;
                while (t < 1.0f)
                {
                    t += Time.deltaTime;
                    yield return null;
                }

                yield return scene.LoadNewScene("Cabinet");
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }

            yield return null;
        }
    }
}
