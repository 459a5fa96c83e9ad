/*
 * Handles the secret-lab tank. Inspect and Use face the collider centre and play conversations.
 * Using the vaccine on it runs the escape: three conversation beats while the character handles
 * the tank and fire appears, then a walk to the entry waypoint. After timed pauses the explosion
 * trigger is enabled, and the character is sped up, made non-colliding and weightless, and sent
 * toward the exit. Thirteen seconds later the escape flag is recorded and the backyard scene
 * loads.
 */
using UnityEngine;
using System.Collections;

namespace SecretLab
{

public class TankInteract : CSInteractableObject
{
    public CSWaypoint location;
    public CSWaypoint enterLocation;
    public CSWaypoint exitLocation;

    public GameObject fire;
    public GameObject explosionTrigger;

    public override CSInteractableActions GetAvailableActions()
    {
        return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
    }

    public override IEnumerator PerformAction(CSInteractableActions action, object other)
    {
        if (action == CSInteractableActions.Inspect)
        {
            yield return mainCharacter.MoveTo(location);
            yield return mainCharacter.RotateTowards(gameObject.transform.TransformPoint(GetComponent<BoxCollider>().center), 0);
            yield return conversationUI.Play("Tank/Inspect", gameObject);
        }
        else if (action == CSInteractableActions.Use)
        {
            yield return mainCharacter.MoveTo(location);
            yield return mainCharacter.RotateTowards(gameObject.transform.TransformPoint(GetComponent<BoxCollider>().center), 0);
            yield return conversationUI.Play("Tank/Use", gameObject);
        }
        else if (action == CSInteractableActions.UseWith)
        {
            if (other is CSVaccine)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(gameObject.transform.TransformPoint(GetComponent<BoxCollider>().center), 0);
                yield return conversationUI.Play("Tank/Combine/Vaccine1", gameObject);

                yield return mainCharacter.PickUp(gameObject);
                yield return conversationUI.Play("Tank/Combine/Vaccine2", gameObject);

                fire.SetActive(true);
                yield return conversationUI.Play("Tank/Combine/Vaccine3", gameObject);

                // The result of Play is not yielded, so the walk below starts without waiting for
                // this conversation.
                conversationUI.Play("ExitEvent1", gameObject);
                yield return mainCharacter.MoveTo(enterLocation);

                yield return mainCharacter.PickUp(enterLocation.gameObject);
                yield return new WaitForSeconds(3.0f);

				explosionTrigger.SetActive(true);
				conversationUI.Play("ExitEvent2", gameObject);
				yield return new WaitForSeconds(2.0f);
				
                // Raises animation speed by 10%, for example from 1.0 to 1.1.
                mainCharacter.SetAnimationSpeed(mainCharacter.animationSpeed * 1.1f);

                // A trigger capsule with gravity off keeps the rigidbody from colliding or falling
                // during the exit walk.
                mainCharacter.GetComponent<CapsuleCollider>().isTrigger = true;
                mainCharacter.GetComponent<Rigidbody>().useGravity = false;
                // The result of MoveTo is not yielded, so the routine relies on the fixed
                // 13-second wait rather than on the walk finishing.
                mainCharacter.MoveTo(exitLocation);
                yield return new WaitForSeconds(13.0f);

                scene.state.Define("SecretLab@EscapeEvent", "1");
                yield return scene.LoadNewScene("SchoolBackyardForward", false);
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }
        }
        else
        {
            yield return conversationUI.Play("Unknown", gameObject);
        }

        yield return null;
    }

}

}
