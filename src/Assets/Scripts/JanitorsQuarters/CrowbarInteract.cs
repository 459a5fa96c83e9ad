/*
 * Lets the crowbar be inspected or taken. Taking it plays dialogue and a pick-up motion, adds
 * Crowbar to the scene inventory, refreshes the item display, hides the crowbar and releases the
 * character's control. LoadData hides the crowbar on later loads if the inventory already holds
 * it.
 */
using System.Collections;
using UnityEngine;

namespace JanitorsQuarters
{
    public class CrowbarInteract : CSInteractableObject
    {
        public CSWaypoint location;

        public override void LoadData()
        {
            base.LoadData();

            // Checked after the base data is loaded, so a crowbar already taken does not reappear
            // in the room.
            if (scene.items.HasInInventory("Crowbar"))
            {
                this.gameObject.SetActive(false);
            }
        }

        public override CSInteractableActions GetAvailableActions()
        {
            return (CSInteractableActions.Inspect | CSInteractableActions.Use);
        }

        public override IEnumerator PerformAction(CSInteractableActions action, object other)
        {
            if (action == CSInteractableActions.Inspect)
            {
                yield return mainCharacter.MoveTo(location);
                // The character faces the world-space centre of the box collider, since
                // TransformPoint turns the collider's local centre into a world point.
                yield return mainCharacter.RotateTowards(transform.TransformPoint(GetComponent<BoxCollider>().center));
                yield return conversationUI.Play("Crowbar/Inspect", gameObject);
            }
            else if (action == CSInteractableActions.Use)
            {
                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(transform.TransformPoint(GetComponent<BoxCollider>().center));
                yield return conversationUI.Play("Crowbar/Use", gameObject);
                yield return mainCharacter.PickUp(transform.FindChild("Pivot").gameObject);
                scene.items.AddToInventory("Crowbar");
                // The item is added before the display refresh, so the new entry appears in it.
                scene.itemsUI.UpdateItems();
                this.gameObject.SetActive(false);
                mainCharacter.DeallocateControl();
            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
            }
            yield return null;
        }
    }
}
