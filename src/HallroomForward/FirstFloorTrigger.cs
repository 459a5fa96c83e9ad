/*
 * Loads the School1stFloor scene when any collider enters this trigger, finding the scene object
 * by its tag on each entry.
 */
using System.Collections;
using UnityEngine;

namespace HallroomForward
{
    public class FirstFloorTrigger : MonoBehaviour
    {
        IEnumerator OnTriggerEnter(Collider collider)
        {
            var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
            yield return scene.LoadNewScene("School1stFloor");
        }
    }
}
