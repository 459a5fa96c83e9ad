/*
 * Handles the toothbrush, whose CombineWith action with the toothpaste is the tutorial's
 * tooth-brushing step. The first successful combine defines "TutorialScene@BrushedTeeth", which
 * UseWithObjectTutorial waits for, and also "TutorialScene@Ready" if the shirt was already
 * changed. Later combines only play "Toothbrush/AlreadyClean". Inspect and Use just walk to the
 * brush and play a line.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScene
{
    public class ToothbrushInteract : CSInteractableObject
    {
        public CSWaypoint location;
        public CSOverlayUI overlay;
        
        public override CSInteractableActions GetAvailableActions ()
        {
            return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.CombineWith;
        }

        public override IEnumerator PerformAction (CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(transform.TransformPoint(GetComponent<BoxCollider>().center));
                yield return conversationUI.Play("Toothbrush/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(transform.TransformPoint(GetComponent<BoxCollider>().center));
                yield return conversationUI.Play("Toothbrush/Use", gameObject);
            }
            else if (action == CSInteractableActions.CombineWith)
            {
                // The other object must be a ToothpasteInteract; anything else plays "Unknown"
                // before the brushing state is checked.
                if (! (other is ToothpasteInteract))
                {
                    yield return conversationUI.Play("Unknown", gameObject);
                }
                else if (scene.state.IsDefined("TutorialScene@BrushedTeeth"))
                {
                    yield return conversationUI.Play("Toothbrush/AlreadyClean", gameObject);
                }
                else
                {
                    yield return mainCharacter.MoveTo(location);
                    yield return mainCharacter.RotateTowards(transform.TransformPoint(GetComponent<BoxCollider>().center));
                    yield return conversationUI.Play("Toothbrush/CombineWithPaste", gameObject);

                    // TransitionIn and TransitionOut are started without yield, so the fades run
                    // alongside PickUp and the waits. The label is set after 2 seconds and shows
                    // for 5 more, so the sequence takes PickUp's time plus about 7 seconds.
                    overlay.TransitionIn(1);
                    yield return mainCharacter.PickUp(gameObject);
                    yield return new WaitForSeconds(2);
                    
                    overlay.label.text = "Exactly 5 minutes later ...";
                    yield return new WaitForSeconds(5);

                    overlay.TransitionOut(1);
                    
                    scene.state.Define("TutorialScene@BrushedTeeth", "1");
                    
                    // Same rule as in TShirtInteract: Ready is set by whichever of the two steps
                    // completes last.
                    if (scene.state.IsDefined("TutorialScene@ShirtChanged"))
                    {
                        scene.state.Define("TutorialScene@Ready", "1");
                    }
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
