/*
 * The WCWomen exit door. Use walks to the location waypoint, faces targetHandle, plays "Door/Use"
 * and has the character take the handle. It then runs the "DoorOpen2" animation, sends the
 * character toward locationIn and loads "HallRoom". Inspect only plays "Door/Inspect". Use checks
 * no state, so every Use leaves the scene.
 */
using UnityEngine;
using System.Collections;

namespace WCWomen
{
    public class DoorInteract : CSInteractableObject
    {
        public CSWaypoint location;
        public GameObject targetHandle;
        public CSWaypoint locationIn;
        
        public override CSInteractableActions GetAvailableActions ()
        {
            return CSInteractableActions.Inspect | CSInteractableActions.Use;
        }
                
        public override IEnumerator PerformAction (CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(gameObject);

                yield return conversationUI.Play("Door/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(targetHandle);

                yield return conversationUI.Play("Door/Use", gameObject);

                yield return mainCharacter.PickUp(targetHandle);
			
    			animation.Play("DoorOpen2");
                // Each loop sums frame times and stops on the first frame where the sum reaches
                // 0.5, so each wait can run up to one frame longer. The two waits give about one
                // second before the load.
                float t = 0;
                while (t < 0.5f)
                {
                    t += Time.deltaTime;
                    yield return null;
                }
    			
    			mainCharacter.MoveTo(locationIn);
                t = 0;
                while (t < 0.5f)
                {
                    t += Time.deltaTime;
                    yield return null;
                }
                
                yield return scene.LoadNewScene("HallRoom");
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }
            yield return null;
        }
	}
}
