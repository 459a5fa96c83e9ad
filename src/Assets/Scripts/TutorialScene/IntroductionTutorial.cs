/*
 * Opens the tutorial scene on a first visit. It puts the room key and handkerchief into the
 * inventory, seats the main character, fades the overlay out and plays the opening conversation.
 * The character then stands, picks up the keyboard, and the move marker is shown with
 * "MoveTutorial". On later visits it only fades the overlay out and stops.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScene
{
    public class IntroductionTutorial : MonoBehaviour
    {
        public CSOverlayUI overlay;
        public CSWaypoint startWaypoint;
        public GameObject keyboard;
        public GameObject moveMarker;
        
        IEnumerator Start ()
        {
            CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

            // wait for transition to complete
            while (! scene.IsSceneTransitionDone())
            {
                yield return null;
            }

            // prevent triggering this if already done
            if (scene.state.IsDefined("TutorialScene@IntroductionTutorialDone"))
            {
               // The fade is started but not waited on, because the coroutine ends right after.
               overlay.TransitionOut(0.5f);
               yield break;
            }
            
            // These lines come after the done check, so the items are added only on the first run;
            // UpdateItems then refreshes itemsUI with them.
            scene.items.AddToInventory("RoomKey");
            scene.items.AddToInventory("Handkerchief");
            scene.itemsUI.UpdateItems();
            
            // lock movement
            while (! scene.mainCharacter.TryAllocateControl())
            {
                yield return null;
            }

            scene.mainCharacter.StartSit();
            yield return new WaitForSeconds(1);
            yield return overlay.TransitionOut(1.5f);

            yield return scene.conversationUI.Play("ApologyToLiam", gameObject);

            scene.mainCharacter.EndSit();
            // Waits for the "Base Layer.Idle" state to begin, so PickUp starts only after EndSit
            // has brought the character back to idle.
            yield return scene.mainCharacter.WaitForAnimationStart("Base Layer.Idle");

            yield return scene.mainCharacter.PickUp(keyboard);

            moveMarker.SetActive(true);
            yield return scene.conversationUI.Play("MoveTutorial", gameObject);
            
            // store state as done
            scene.state.Define("TutorialScene@IntroductionTutorialDone", null);

            scene.mainCharacter.DeallocateControl();
        }
    }
}
