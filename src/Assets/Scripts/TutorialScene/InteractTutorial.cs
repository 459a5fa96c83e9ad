/*
 * Runs the interact tutorial once per saved state. After the scene transition it waits for
 * InterfaceTutorial to define "TutorialScene@InterfaceTutorialDone", takes control of the main
 * character, shows the interact marker and plays "InteractTutorial". The done flag is stored
 * before control is released, and its presence makes later starts return at once.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScene
{
    public class InteractTutorial : MonoBehaviour
    {
        public GameObject interactMarker;
        
        /// <summary>
        /// Start returns an IEnumerator, so Unity runs it as a coroutine and each yield return null
        /// waits one frame.
        /// </summary>
        IEnumerator Start ()
        {
            CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

            // wait for transition to complete
            while (! scene.IsSceneTransitionDone())
            {
                yield return null;
            }

            // prevent triggering this if already done
            if (scene.state.IsDefined("TutorialScene@InteractTutorialDone"))
            {
               yield break;
            }

            // wait for earlier tutorial action to complete
            while (! scene.state.IsDefined("TutorialScene@InterfaceTutorialDone"))
            {
                yield return null;
            }

            // lock movement
            while (! scene.mainCharacter.TryAllocateControl())
            {
                yield return null;
            }

            interactMarker.SetActive(true);
            yield return scene.conversationUI.Play("InteractTutorial", gameObject);

            // store state as done
            scene.state.Define("TutorialScene@InteractTutorialDone", "1");

            scene.mainCharacter.DeallocateControl();
            yield return null;
        }
    }
}
