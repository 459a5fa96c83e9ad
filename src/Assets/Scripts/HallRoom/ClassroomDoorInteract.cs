/*
 * Runs the hallway classroom door. Inspect walks to the door and plays dialogue, while Use and
 * MustHideTrigger both run GoThroughDoor. That sequence takes its hiding form while the
 * Hallroom@MustHideEvent state key is undefined: the assistant walks off to the laboratory with
 * the camera following them, and the character slips inside. Otherwise it takes a plain form. Both
 * forms load the ClassRoom scene.
 */
using System.Collections;
using UnityEngine;

namespace HallRoom
{
    public class ClassroomDoorInteract : CSInteractableObject
    {
        public GameObject handle;

        public CSWaypoint inspectLocation;
        public CSWaypoint classroomWaypoint;
        public CSWaypoint inClassroomWaypoint;
        public CSWaypoint laboratoryWaypoint;

        public CSCharacterController assistant;

        public override CSInteractableActions GetAvailableActions()
        {
            return (CSInteractableActions.Inspect | CSInteractableActions.Use);
        }

        /// <summary>
        /// Actions other than Inspect and Use play the Unknown dialogue, and the final yield lets
        /// one more frame pass before the coroutine ends.
        /// </summary>
        public override IEnumerator PerformAction(CSInteractableActions action, object other)
        {
           if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(inspectLocation);
                yield return mainCharacter.RotateTowards(gameObject);
                // play the conversation
                yield return conversationUI.Play("ClassRoomDoor/Inspect", gameObject);
            }
           else if (action == CSInteractableActions.Use)
           {
               yield return StartCoroutine(this.GoThroughDoor());
           }
           else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }

            yield return null;
        }

        public void Open()
        {
            animation.Play("DoorOpen2");
        }

        public void Close()
        {
            animation.Play("DoorClose2");
        }

        /// <summary>
        /// Waits on each step in turn, except the assistant's walk, which runs alongside the
        /// character's steps and is awaited only just before the scene change.
        /// </summary>
        public IEnumerator GoThroughDoor()
        { 
  
                    
          // The key is written as soon as it is found missing, before any waiting, so a later run
          // from the trigger or the door takes the plain form.
          bool mustHide = !scene.state.IsDefined("Hallroom@MustHideEvent");
                    if (mustHide)
                    {
                       
                        scene.state.Define("Hallroom@MustHideEvent", "Done");

                        yield return scene.conversationUI.Play("MustHide/SomeoneComing", gameObject);

                        assistant.gameObject.SetActive(true);
                    }

                    yield return scene.mainCharacter.MoveTo(classroomWaypoint);

                    Coroutine c = null;
                    if (mustHide)
                    {
                        // The Coroutine handle is kept so the sequence can wait for the assistant
                        // to reach the laboratory waypoint before loading the next scene.
                        c = assistant.MoveTo(laboratoryWaypoint);
                    }

                    yield return scene.mainCharacter.RotateTowards(handle);

                    if (mustHide)
                    {
                        yield return scene.conversationUI.Play("MustHide/HideInClassroom", gameObject);
                    }
                    else
                    {
                        yield return scene.conversationUI.Play("MustHide/ReenterClassroom", gameObject);
                    }

                    yield return scene.mainCharacter.PickUp(handle);
                    Open();

                    if (mustHide)
                    {
                        var cameraController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CSCameraController>();
                        var asFollow = new CSCameraFollow();
                        asFollow.navigator = cameraController.waypointNavigator;
                        asFollow.target = assistant.gameObject;

                        // Switches the camera to follow the assistant while the character enters
                        // the classroom.
                        cameraController.PushTransition(asFollow, 1.0f);

                        var t = 0.0f;
                        // Sums frame times up to half a second: at 60 frames per second each frame
                        // adds about 0.0167, so the loop runs about 30 frames.
                        while (t < 0.5f)
                        {
                            t += Time.deltaTime;
                            yield return null;
                        }

                        yield return scene.mainCharacter.MoveTo(inClassroomWaypoint);

                        // Turns off only the skinned mesh of the child PeterFrogNEW, leaving the
                        // character object itself active.
                        scene.mainCharacter.transform.FindChild("PeterFrogNEW").GetComponent<SkinnedMeshRenderer>().enabled = false;

                        Close();

                        yield return c;
                    }
                    else
                    {
                        var t = 0.0f;
                        while (t < 0.5f)
                        {
                            t += Time.deltaTime;
                            yield return null;
                        }

                        // In the plain form the whole character object is deactivated instead of
                        // hiding only its mesh.
                        scene.mainCharacter.gameObject.SetActive(false);
                    }

                    yield return scene.LoadNewScene("ClassRoom");
                    yield return null;
                }
    }
}
