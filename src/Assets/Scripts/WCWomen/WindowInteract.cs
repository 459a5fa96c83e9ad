/*
 * Handles the WCWomen window, which can be broken with the broom and then used to leave the scene.
 * isBroken, marked [StateVariable], decides the behaviour. Unbroken, the window offers Inspect,
 * Use and CombineWith, and Use only tries the handle; broken, it offers only Use, which plays
 * "Window/GoClimb" and loads "School". LoadData hides windowGlass when isBroken is true after
 * base.LoadData, so the glass matches the flag.
 */
using UnityEngine;
using System.Collections;

namespace WCWomen
{
    public class WindowInteract : CSInteractableObject
    {
        public CSWaypoint location;
        public GameObject windowGlass;
        public GameObject handle;
        public ParticleSystem glassOnBreak;
        
        [StateVariable]
        bool isBroken = false;
        
        public override void LoadData ()
        {
            base.LoadData ();
            
            if (isBroken)
            {
                windowGlass.SetActive(false);
            }
        }

        public override CSInteractableActions GetAvailableActions ()
        {
            // Once broken, Inspect and CombineWith are no longer offered, though PerformAction
            // still answers a CombineWith with "Window/AlreadyBroken".
            if (isBroken)
            {
                return CSInteractableActions.Use;
            }
            return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.CombineWith;
        }
                
        public override IEnumerator PerformAction (CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                
                yield return mainCharacter.RotateTowards(gameObject);
                
                yield return conversationUI.Play("Window/InspectSpecial", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(gameObject);

                if (isBroken)
                {
                    yield return conversationUI.Play("Window/GoClimb", gameObject);
                    yield return scene.LoadNewScene("School");
                }
                else {
                    yield return mainCharacter.PickUp(handle);
                    yield return conversationUI.Play("Window/UseCantOpen", gameObject);
                }
                yield return null;
            }
            else if (action == CSInteractableActions.CombineWith)
            {
                if (isBroken)
                {
                    yield return conversationUI.Play("Window/AlreadyBroken", gameObject);
                    yield break;
                }
                // The bucket and the chemical can each get their own failure line; only the broom
                // breaks the glass.
                if (other is BucketInteract)
                {
                    yield return conversationUI.Play("Window/BucketCombineFail", gameObject);
                    yield break;
                }
                if (other is ChemicalCanInteract)
                {
                    yield return conversationUI.Play("Window/ChemicalCanCombineFail", gameObject);
                }
                if (other is BroomInteract)
                {
                    BroomInteract broom = other as BroomInteract;
                    yield return mainCharacter.MoveTo(location);
                    yield return mainCharacter.RotateTowards(broom.gameObject);
                    
                    yield return conversationUI.Play("Window/BroomCombine", gameObject);
                    
                    // The broom's position is saved before Grab moves it, so it can be put back in
                    // the same spot at the end.
                    Vector3 broomPos = broom.transform.position;
                    // The offset is the world-space vector from the broom's origin to its "Pivot"
                    // child.
                    yield return mainCharacter.Grab(broom.gameObject, broom.transform.FindChild("Pivot").position - broom.transform.position);
                    
                    yield return mainCharacter.RotateTowards(gameObject);
                    
                    // From the sound, 0.1 seconds pass until Attack, then a frame-counted wait of
                    // at least 0.25 seconds before the glass particles play and windowGlass is
                    // hidden, about 0.35 seconds in all.
                    audio.Play();
                    yield return new WaitForSeconds(0.1f);
                    mainCharacter.Attack();
                    
                    float t = 0;
                    while (t < 0.25f)
                    {
                        t += Time.deltaTime;
                        yield return null;
                    }
                    
                    glassOnBreak.Play();
                    windowGlass.SetActive(false);
                    yield return conversationUI.Play("Window/BroomCombine2", gameObject);
                    
                    yield return mainCharacter.RotateTowards(broomPos);
                    yield return mainCharacter.Place(broomPos);
                    // isBroken is set only after the broom is placed back, so GetAvailableActions
                    // keeps offering the unbroken set until the whole sequence ends.
                    isBroken = true;
                    yield return null;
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
