/*
 * Once the scene transition has finished, places the main character at this spawn point if the
 * player came from the scene named in prevSceneNameTrigger, and can also play a door-closing
 * animation.
 */
using UnityEngine;

public class CSEnterPoint : MonoBehaviour
{
    public string prevSceneNameTrigger;
    public GameObject doorCloseOnEnter;

    void Update()
    {
        CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
        // The check repeats every frame until the transition is done, so the previous scene name
        // is set before it is compared.
        if (!scene.IsSceneTransitionDone())
            return;
        if (scene.previousSceneName == prevSceneNameTrigger)
        {
            scene.mainCharacter.transform.position = transform.position;
            scene.mainCharacter.transform.rotation = transform.rotation;
            if(doorCloseOnEnter != null)
            {
                doorCloseOnEnter.animation.Play("DoorClose2");
            }
        }
        // Disabling the component stops Update, so placement is tried at most once per load,
        // whether or not the names matched.
        enabled = false;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawRay(transform.position, transform.forward);
    }
}
