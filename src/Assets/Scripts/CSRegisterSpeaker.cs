/*
 * Once the scene transition has finished, registers this object's CSCharacterController with the
 * scene under the name field, which hides the inherited object name.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CSCharacterController))]
public class CSRegisterSpeaker : MonoBehaviour
{
    public string name;

    IEnumerator Start()
    {
        CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
        while (!scene.IsSceneTransitionDone())
            yield return null;
        CSCharacterController speaker = GetComponent<CSCharacterController>();
        // RegisterSpeaker ignores a name that is already present, so the first registration wins.
        scene.RegisterSpeaker(name, speaker);
    }
}
