/*
 * Lets the player change the main character's shirt once. On the first Use the character takes the
 * shirt, faces userLocation and plays "Shirt/Use". The code then defines
 * "TutorialScene@ShirtChanged" and swaps charRenderer's material to changeMaterial; later Uses
 * only replay the line. LoadData repeats the swap when the flag is already in the scene state. The
 * flag also unblocks CombineTutorial and, together with "TutorialScene@BrushedTeeth", leads to
 * "TutorialScene@Ready" for the exit door.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScene
{
    public class TShirtInteract : CSInteractableObject
    {
        public CSWaypoint location;
        public CSOverlayUI overlay;
        public Material changeMaterial;
        public SkinnedMeshRenderer charRenderer;
        public CSOutlineWidthBasedOnDistance charWidthOnDistance;
        public Transform userLocation;
        
        
		public override void LoadData ()
		{
			base.LoadData ();

            // base.LoadData runs first. The swap here mirrors the one in PerformAction, including
            // the Reset call after it.
            if (scene.state.IsDefined("TutorialScene@ShirtChanged"))
            {
                charRenderer.material = changeMaterial;
                charWidthOnDistance.Reset();
            }
		}

		public override CSInteractableActions GetAvailableActions ()
        {
            return CSInteractableActions.Inspect | CSInteractableActions.Use;
        }

        public override IEnumerator PerformAction (CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(transform.TransformPoint(GetComponent<BoxCollider>().center));

                yield return conversationUI.Play("Shirt/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
				yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(gameObject);

                if (! scene.state.IsDefined("TutorialScene@ShirtChanged"))
                {
                    yield return mainCharacter.PickUp(gameObject);
                    yield return mainCharacter.RotateTowards(userLocation.position);
    				yield return conversationUI.Play("Shirt/Use", gameObject);
                    scene.state.Define("TutorialScene@ShirtChanged", "1");
                    
                    charRenderer.material = changeMaterial;
                    
                    // Reset is called after every material swap, both here and in LoadData.
                    charWidthOnDistance.Reset();

                    // wait for 1 second so user sees the change
                    yield return new WaitForSeconds(1);

                    
                    // Ready is defined by whichever of the shirt change and tooth brushing
                    // finishes second. If teeth were brushed first, Ready is defined here; if
                    // brushing comes later, ToothbrushInteract defines it.
                    if (scene.state.IsDefined("TutorialScene@BrushedTeeth"))
                    {
                        scene.state.Define("TutorialScene@Ready", "1");
                    }

                    yield return null;
                }
                else
                {
				    yield return conversationUI.Play("Shirt/Use", gameObject);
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
