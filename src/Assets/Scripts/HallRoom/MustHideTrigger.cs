/*
 * Starts the classroom door's hiding sequence when a collider enters this trigger, unless the
 * Hallroom@MustHideEvent state key is already defined.
 */
using System.Collections;
using UnityEngine;

namespace HallRoom
{
    public class MustHideTrigger : MonoBehaviour
    {
        public ClassroomDoorInteract classroomDoor;

        CSScene scene;

        void Start()
        {
            scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
        }

        IEnumerator OnTriggerEnter(Collider other)
        {
            if (this.scene.state.IsDefined("Hallroom@MustHideEvent"))
            {
                yield break;
            }

            // Waits frame by frame until the character's control can be taken, then runs
            // GoThroughDoor and waits for it to finish.
            while (!this.scene.mainCharacter.TryAllocateControl())
            {
                yield return null;
            }

            yield return StartCoroutine(classroomDoor.GoThroughDoor());
        }
    }
}
