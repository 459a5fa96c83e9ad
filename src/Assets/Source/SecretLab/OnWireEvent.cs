/*
 * Moves the character along the wire after the explosion jump. OnWire completes the hand match
 * and, for about one second, places the character so its right hand follows a straight line from
 * the hook to the end point. OnAnimatorMove applies that position while activated is set, and
 * otherwise applies the animator's root motion. Afterward the code restores gravity, clears the
 * jump bool, records the escape flag and loads the backyard scene.
 */
using UnityEngine;
using System.Collections;

namespace SecretLab
{
    
public class OnWireEvent : MonoBehaviour
{
    public GameObject wire;
    public GameObject explodedParts;

    bool activated = false;
    Vector3 position;
    float t;

    Animator animator;
    void Start()
    {
        animator = GetComponent<Animator>();
    }

	public IEnumerator OnWire(CSScene scene, CSCharacterController controller, Transform jumpHookPosition, Transform jumpEndPosition)
	{
        print("OnWire");

        wire.SetActive(true);
        explodedParts.SetActive(false);

        Animator animator = controller.GetComponent<Animator>();
		Transform rHand = animator.GetBoneTransform(HumanBodyBones.RightHand);
		animator.InterruptMatchTarget(true);
		
		yield return null;
        animator.animatePhysics = false;

		// This local t shadows the field. After about one second of frame time the loop ends; at t
		// = 0.25 the target lies 75% of the way from the end point toward the hook.
		float t = 0;
        while (t < 1.0f)
        {
            Vector3 targetPos = jumpEndPosition.position * t + 
                                jumpHookPosition.position * (1 - t);

            // The body is offset by the gap between the hand and the target. For example, if the
            // hand is 0.2 below the target, the body is raised by 0.2.
            position = transform.position + (targetPos - rHand.position);

            activated = true;
			t = t + Time.deltaTime;
			yield return null;
        }
		animator.GetComponent<Rigidbody>().useGravity = true;
        activated = false;
        
		animator.SetBool("ExplosionJump", false);

		yield return new WaitForSeconds( 0.5f );

		scene.state.Define("SecretLab@EscapeEvent", "1");
        yield return scene.LoadNewScene("SchoolBackyardForward", false);

        yield return null;
	}

    void OnAnimatorMove()
    {
        if (!activated)
        {
            transform.position = animator.rootPosition;
            transform.rotation = animator.rootRotation;
        }
        else
        {
            transform.position = position;
        }
    }
}

}
