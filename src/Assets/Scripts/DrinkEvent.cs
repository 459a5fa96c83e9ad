/*
 * Plays a nervous sip scene for the main character: once four seconds after the scene transition
 * ends, and again when any collider enters this trigger. MakeASip waits until it can take the
 * character's control, plays dialogue, and starts the Sip animation; when that animation begins,
 * the bottle is shown. DisableBottle hides the bottle, plays more dialogue and then releases
 * control.
 */
using System.Collections;
using UnityEngine;

public class DrinkEvent : MonoBehaviour
{
    public GameObject bottle;
    private CSScene scene;
    /// <summary>
    /// Starts at -100 so the first sip always passes the 30-second gap check, because level time is
    /// never negative.
    /// </summary>
    private float lastDrinkTime = -100.0f;

    IEnumerator Start()
    {
        scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

        while (!scene.IsSceneTransitionDone())
        {
            yield return null;
        }

        yield return new WaitForSeconds(4.0f);
        
        StartCoroutine(MakeASip());
    }

    void OnTriggerEnter(Collider collider)
    {
        StartCoroutine(MakeASip());
    }
    
    IEnumerator MakeASip()
    {
        while (!scene.mainCharacter.TryAllocateControl())
        {
            yield return null;
        }

        float newDrinkTime = Time.timeSinceLevelLoad;
        // Sips less than 30 seconds apart are dropped. For example, a last sip at 10 s and a new
        // one at 25 s gives 15 < 30, so control is handed back and nothing plays.
        if (newDrinkTime - lastDrinkTime < 30.0f)
        {
            scene.mainCharacter.DeallocateControl();
            yield return null;
            yield break;
        }
        lastDrinkTime = newDrinkTime;

        yield return scene.conversationUI.Play("Nervous", gameObject);

        var animator = scene.mainCharacter.GetComponent<Animator>();
        animator.SetBool("Sip", true);

        // Control stays held after this coroutine ends; DisableBottle releases it once the second
        // dialogue finishes.
        scene.mainCharacter.DoWhenAnimationStart("Base Layer.Sip", () =>
        {
            animator.SetBool("Sip", false);

            bottle.SetActive(true);

            StartCoroutine(DisableBottle());
        });
        yield return null;
    }

    IEnumerator DisableBottle()
    {
        yield return new WaitForSeconds(1.5f);

        bottle.SetActive(false);

        yield return scene.conversationUI.Play("Nervous2", gameObject);

        scene.mainCharacter.DeallocateControl();
        yield return null;
    }
}
