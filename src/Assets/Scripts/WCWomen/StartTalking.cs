/*
 * Plays the "OnEnterWomenWC" conversation once per saved state after the scene transition ends,
 * holding the main character's control while it runs.
 */
using UnityEngine;
using System.Collections;

namespace WCWomen
{
    public class StartTalking : MonoBehaviour
    {
        IEnumerator Start ()
        {
            CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

            // wait for transition to complete
            while (! scene.IsSceneTransitionDone())
            {
                yield return null;
            }

            // prevent triggering this if already done
            if (scene.state.IsDefined("WomenWC@EnterWCTalk"))
            {
               yield break;
            }

            // lock movement
            while (! scene.mainCharacter.TryAllocateControl())
            {
                yield return null;
            }

            // The flag is defined before the conversation starts, unlike in the tutorial scripts,
            // so it is already set while the talk plays.
            scene.state.Define("WomenWC@EnterWCTalk", "1");

            yield return scene.conversationUI.Play("OnEnterWomenWC", gameObject);
            
            scene.mainCharacter.DeallocateControl();
            yield return null;
        }
    }
}
