/*
 * Runs a one-time sequence after the scene transition. If the Cabinet@WallWalkSequence2 key is
 * set, it takes control of the character and clears the key. It then plays the intro dialogue,
 * walks to the trolley and starts the wall walk, and loads SecretLab after 2.5 seconds. Without
 * the key, the object switches itself off.
 */
using System.Collections;
using UnityEngine;

namespace HallRoomAfterShooting
{
    public class ProfessorFoxEvent : MonoBehaviour
    {
        public GameObject trolley;
        public CSWaypoint trolleyWaypoint;
        public Transform wallMoveDirection;
        public SkinnedMeshRenderer renderer;

        IEnumerator Start()
        {
            var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

            while (!scene.IsSceneTransitionDone())
            {
                yield return null;
            }

            if (!scene.state.IsDefined("Cabinet@WallWalkSequence2"))
            {
                gameObject.SetActive(false);
                yield break;
            }

            renderer.enabled = true;

            while (!scene.mainCharacter.TryAllocateControl())
            {
                yield return null;
            }

            gameObject.SetActive(true);

            // Clearing the key means a later load of this scene takes the switch-off path.
            scene.state.Undef("Cabinet@WallWalkSequence2");

            yield return scene.conversationUI.Play("WallWalk/Intro", gameObject);

            yield return scene.mainCharacter.MoveTo(trolleyWaypoint);
            yield return scene.mainCharacter.RotateTowardsWithMatching(wallMoveDirection.position, trolleyWaypoint.transform.position);

            var animator = scene.mainCharacter.GetComponent<Animator>();
            animator.SetBool("WallWalk", true);
            // With gravity off and the capsule made a trigger, the character neither falls nor is
            // blocked by other colliders during the wall walk.
            scene.mainCharacter.GetComponent<Rigidbody>().useGravity = false;
            scene.mainCharacter.GetComponent<CapsuleCollider>().isTrigger = true;
            trolley.SetActive(true);

            yield return new WaitForSeconds(2.5f);

            yield return scene.LoadNewScene("SecretLab");
        }
    }
}
