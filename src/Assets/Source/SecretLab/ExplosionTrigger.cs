/*
 * Starts the lab escape when any collider enters the trigger. It records the Exploded flag, sets
 * the jump bool on the character's animator and passes two delegates to DoWhenAnimationStart. One
 * matches the right hand to the hook during the jump state, and the other starts the wire ride.
 * One second later it shows the explosion.
 */
using UnityEngine;
using System.Collections;

namespace SecretLab
{
public class ExplosionTrigger : MonoBehaviour
{
    public GameObject explosion;

    public Transform jumpHookPosition;
    public Transform jumpEndPosition;

    IEnumerator OnTriggerEnter(Collider obj)
    {
        var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
        scene.state.Define("SecretLab@Exploded", "1");

        Animator animator = scene.mainCharacter.GetComponent<Animator>();
        animator.SetBool("ExplosionJump", true);

        scene.mainCharacter.DoWhenAnimationStart("Base Layer.ExplosionJump", delegate()
        {
            // Only the position is matched (rotation weight 0), between 40% and 90% of the state's
            // normalized time.
            animator.MatchTarget(
                jumpHookPosition.position, Quaternion.identity,
                AvatarTarget.RightHand,
                new MatchTargetWeightMask(new Vector3(1, 1, 1), 0),
                0.4f, 0.9f
            );
        });

        scene.mainCharacter.DoWhenAnimationStart("Base Layer.OnWire", delegate()
        {
            // The ride runs as a coroutine owned by this component, so it stops if this object is
            // deactivated.
            StartCoroutine(
                scene.mainCharacter.GetComponent<OnWireEvent>().OnWire(scene, scene.mainCharacter, jumpHookPosition, jumpEndPosition)
            );
        });

		yield return new WaitForSeconds(1);

		explosion.SetActive(true);
        
		yield return null;
    }

}
}
