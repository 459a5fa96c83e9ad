/*
 * Plays the lab's entry conversation once the scene transition has finished and control of the
 * main character is held, then releases control.
 */
using UnityEngine;
using System.Collections;

namespace SecretLab
{
    
public class OnEnterEvent : MonoBehaviour
{
    IEnumerator Start()
    {
        var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

        while (!scene.IsSceneTransitionDone()) yield return null;
        while (!scene.mainCharacter.TryAllocateControl()) yield return null;

        yield return scene.conversationUI.Play("EnterEvent", gameObject);

        scene.mainCharacter.DeallocateControl();
    }
}

}
