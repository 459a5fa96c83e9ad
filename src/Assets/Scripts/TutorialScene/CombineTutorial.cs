/*
 * Runs the combine tutorial once per saved state, after TShirtInteract defines
 * "TutorialScene@ShirtChanged". It hides interactMarker, takes control of the main character,
 * shows marker1 and marker2 and plays the "CombineTutorial" conversation. It then stores
 * "TutorialScene@CombineTutorialDone" before releasing control.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScene
{
    public class CombineTutorial : MonoBehaviour
    {
        public GameObject interactMarker;
        public GameObject marker1;
        public GameObject marker2;
        
        IEnumerator Start ()
        {
            CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

            // wait for transition to complete
            while (! scene.IsSceneTransitionDone())
            {
                yield return null;
            }

            // prevent triggering this if already done
            if (scene.state.IsDefined("TutorialScene@CombineTutorialDone"))
            {
               yield break;
            }

            // wait for earlier tutorial action to complete
            while (! scene.state.IsDefined("TutorialScene@ShirtChanged"))
            {
                yield return null;
            }

            // The marker is hidden before control is acquired, so it disappears as soon as the
            // shirt flag appears.
            interactMarker.SetActive(false);

            // lock movement
            while (! scene.mainCharacter.TryAllocateControl())
            {
                yield return null;
            }

            marker1.SetActive(true);
            marker2.SetActive(true);
            // Both markers stay active after the conversation ends.
            yield return scene.conversationUI.Play("CombineTutorial", gameObject);

            // store state as done
            scene.state.Define("TutorialScene@CombineTutorialDone", "1");

            scene.mainCharacter.DeallocateControl();
            yield return null;
        }
    }
}
