/*
 * Plays the move tutorial conversation, but only after the scene transition has finished and
 * control of the main character has been obtained. Control is released afterward.
 */
using UnityEngine;
using System.Collections;

namespace Tutorial
{
    
public class MoveToTutorial : MonoBehaviour
{
	public GameObject moveToClickMarker;

    IEnumerator Start()
    {
        var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

        while (!scene.IsSceneTransitionDone()) yield return null;
        while (!scene.mainCharacter.TryAllocateControl()) yield return null;


        yield return scene.conversationUI.Play("MoveTutorial", scene.gameObject);

        scene.mainCharacter.DeallocateControl();
    }

}

}
