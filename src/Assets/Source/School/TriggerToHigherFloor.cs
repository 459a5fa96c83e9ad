/*
 * When any collider enters the trigger, loads the next hallway scene. It picks the after-shooting
 * variant once the secret room flag is defined and the forward variant otherwise.
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{

public class TriggerToHigherFloor : MonoBehaviour
{
    IEnumerator OnTriggerEnter(Collider collider)
    {
        var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
        if (scene.state.IsDefined("GeekHome@DiscoverSecretRoom"))
        {
            yield return scene.LoadNewScene("HallroomAfterShooting", false);
        }
        else
        {
            yield return scene.LoadNewScene("HallroomForward", false);
        }
    }
}

}
