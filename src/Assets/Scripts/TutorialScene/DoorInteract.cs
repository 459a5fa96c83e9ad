/*
 * Handles the tutorial room's exit door. Inspect and Use only walk to the door, face it and play a
 * line, while UseWith accepts the room key. With the key, the door opens only once the scene state
 * holds "TutorialScene@Ready", which ToothbrushInteract or TShirtInteract defines when both
 * tutorial chores are done. The character then takes the handle, the door animates, the character
 * heads for inLocation and "BarScene" is loaded.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScene
{
    public class DoorInteract : CSInteractableObject
    {
        public CSWaypoint location;
		public CSWaypoint inLocation;
        public GameObject handle;
        
        public override CSInteractableActions GetAvailableActions ()
        {
            return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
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
                yield return mainCharacter.RotateTowards(gameObject);

                yield return conversationUI.Play("Door/Use", gameObject);
            }
            else if (action == CSInteractableActions.UseWith)
            {
                // Any other object offered with UseWith gets the "Unknown" line. With the key but
                // before Ready, only "Door/UseWithKey" plays and the door stays shut.
                if (other is CSRoomKey)
                {
					yield return mainCharacter.MoveTo(location);
					yield return mainCharacter.RotateTowards(gameObject);

					yield return conversationUI.Play("Door/UseWithKey", this.gameObject);
                    
                    if (scene.state.IsDefined("TutorialScene@Ready"))
                    {
                        yield return mainCharacter.PickUp(handle);
            			
            			animation.Play("DoorOpen2");
            			yield return new WaitForSeconds(0.7f);
                        // MoveTo's result is not yielded, so the 0.4-second wait does not depend
                        // on the move finishing. The scene load starts about 1.1 seconds after the
                        // animation begins.
                        mainCharacter.MoveTo(inLocation);
                        yield return new WaitForSeconds(0.4f);
                        yield return scene.LoadNewScene("BarScene");
                    }
                }
                else
                {
                    yield return conversationUI.Play("Unknown", this.gameObject);
                }
            }
            else
            {
                yield return conversationUI.Play("Unknown", this.gameObject);
            }
            yield return null;
        }
    }
}
