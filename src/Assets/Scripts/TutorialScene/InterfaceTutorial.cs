/*
 * Teaches the interface once the player has walked into MoveTrigger, which defines
 * "TutorialScene@MoveToComplete". With the main character's control held, it shows the exit, save,
 * combine and inspect markers one at a time, each only during its own conversation. It then asks
 * the player to zoom the camera and repeats the prompt while the camera's target distance is
 * unchanged. Defining "TutorialScene@InterfaceTutorialDone" at the end unblocks InteractTutorial.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScene
{
    public class InterfaceTutorial : MonoBehaviour
    {
        public GameObject exitMarker;
        public GameObject saveMarker;
        public GameObject combineMarker;
        public GameObject inspectMarker;
        
        IEnumerator Start ()
        {
            CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

            // wait for transition to complete
            while (! scene.IsSceneTransitionDone())
            {
                yield return null;
            }

            // prevent triggering this if already done
            if (scene.state.IsDefined("TutorialScene@InterfaceTutorialDone"))
            {
               yield break;
            }

            // wait for callum to walk
            while (! scene.state.IsDefined("TutorialScene@MoveToComplete"))
            {
                yield return null;
            }

            // lock movement
            while (! scene.mainCharacter.TryAllocateControl())
            {
                yield return null;
            }

            exitMarker.SetActive(true);
            yield return scene.conversationUI.Play("ExitTutorial", gameObject);
            exitMarker.SetActive(false);

            saveMarker.SetActive(true);
            yield return scene.conversationUI.Play("SaveTutorial", gameObject);
            saveMarker.SetActive(false);

            combineMarker.SetActive(true);
            yield return scene.conversationUI.Play("CombineTutorial", gameObject);
            combineMarker.SetActive(false);

            inspectMarker.SetActive(true);
            yield return scene.conversationUI.Play("InspectTutorial", gameObject);
            inspectMarker.SetActive(false);
            
            CSCameraController camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CSCameraController>();
            // The distance is read before the prompt plays, so zooming during the prompt already
            // counts.
            float startDistance = camera.GetTargetDistance();
            yield return scene.conversationUI.Play("ZoomInOut", gameObject);

            float t = 0;
            int tries = 0;
            // The float comparison is exact, so any change in target distance ends the loop. t
            // counts only frames spent here and is reset after each replay, so about 6 seconds
            // without a zoom replays the prompt and raises tries. The second replay sets tries to
            // 2 and breaks at once, so the prompt is shown at most three times.
            while (startDistance == camera.GetTargetDistance())
            {
                t += Time.deltaTime;
                if (t > 6)
                {
                    yield return scene.conversationUI.Play("ZoomInOut", gameObject);
                    t = 0;
                    tries++;
                }
                if (tries >= 2) break;
                yield return null;
            }
            
            // store state as done
            scene.state.Define("TutorialScene@InterfaceTutorialDone", "1");

            scene.mainCharacter.DeallocateControl();
            yield return null;
        }
    }
}
