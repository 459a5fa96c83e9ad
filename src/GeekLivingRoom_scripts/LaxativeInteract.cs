/*
 * Pickable laxative. LoadData hides the object when the item is already held or
 * "GeekHome@LaxativePicked" is set. Use picks it up, records that flag, adds "Laxative" to the
 * inventory, refreshes the items UI and deactivates the object.
 */
using UnityEngine;
using System.Collections;

namespace GeekLivingRoom
{
	public class LaxativeInteract : CSInteractableObject {
		public CSWaypoint location;
		
		public override void LoadData ()
		{
			base.LoadData ();

			// Because both are checked, the prop stays hidden whenever either record exists.
			if(scene.items.HasInInventory("Laxative") || scene.state.IsDefined("GeekHome@LaxativePicked"))
				gameObject.SetActive(false);
		}
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action==CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return conversationUI.Play("Laxative/Inspect", gameObject);
			}
			else if(action==CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return mainCharacter.PickUp(gameObject, new Vector3(0,0,0));
				// The mesh is hidden before the conversation so the prop looks taken while the
				// line plays; the object itself stays active until the end of the branch.
				GetComponent<MeshRenderer>().enabled = false;
				
				yield return conversationUI.Play("Laxative/Use", gameObject);

				scene.state.Define("GeekHome@LaxativePicked", "1");
				scene.items.AddToInventory("Laxative");
				scene.itemsUI.UpdateItems();
				gameObject.SetActive(false);
				mainCharacter.DeallocateControl();
				yield return null;
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;

		}
	}
}
