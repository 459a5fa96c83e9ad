/*
 * Runs the use-with tutorial once per saved state, after "TutorialScene@BrushedTeeth" is defined.
 * It hides every object in disableMarkers, takes control of the main character, shows
 * interactMarker and keyMarker and plays "UseWithTutorial". The done flag is stored before control
 * is released, and its presence makes later starts return at once.
 */
using UnityEngine;
using System.Collections;

public class UseWithObjectTutorial : MonoBehaviour
{
    public GameObject interactMarker;
    public GameObject keyMarker;
    public GameObject[] disableMarkers;
    
    IEnumerator Start ()
    {
        CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

        // wait for transition to complete
        while (! scene.IsSceneTransitionDone())
        {
            yield return null;
        }

        // prevent triggering this if already done
        if (scene.state.IsDefined("TutorialScene@UseWithObjectTutorialDone"))
        {
           yield break;
        }

        // wait for earlier tutorial action to complete
        while (! scene.state.IsDefined("TutorialScene@BrushedTeeth"))
        {
            yield return null;
        }        

        // The listed markers are hidden before control is acquired, so they disappear as soon as
        // the brushing flag appears.
        foreach (GameObject go in disableMarkers)
        {
            go.SetActive(false);
        }

        // lock movement
        while (! scene.mainCharacter.TryAllocateControl())
        {
            yield return null;
        }

        interactMarker.SetActive(true);
        keyMarker.SetActive(true);
        yield return scene.conversationUI.Play("UseWithTutorial", gameObject);

        // store state as done
        scene.state.Define("TutorialScene@UseWithObjectTutorialDone", "1");

        scene.mainCharacter.DeallocateControl();
        yield return null;
    }
}
