/*
 * Handles a drawer that opens only with the paper clip. Inspect and Use just play lines. Using the
 * clip slides the drawer out by displaceOnOpen over about a second, shows every enableOnOpen
 * object and defines the equipment-found key that the burner and cups check on load. It then
 * slides the drawer back. wasOpened picks the "opened" line for the first opening with contents
 * and the "empty" line after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LaboratoryRoom
{
	public class LabDrawerInteract : CSInteractableObject
	{
		public CSWaypoint inspectLocation;
		public GameObject inspectLookAt;
		public Vector3 displaceOnOpen = new Vector3(-0.3f, 0f, 0f);
		public GameObject[] enableOnOpen;
		
		private bool wasOpened = false;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(inspectLookAt, 0f);
				yield return conversationUI.Play("Drawer/Inspect", gameObject);
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowardsWithMatching(inspectLookAt.transform.position, inspectLocation.transform.position, 0f);
				// When a child named "Pivot" exists, its offset from the drawer origin is the grip
				// point; otherwise the drawer itself is gripped.
				if (transform.FindChild("Pivot"))
				{
					yield return mainCharacter.PickUp(gameObject, transform.FindChild("Pivot").position - gameObject.transform.position);
				}
				else
				{
					yield return mainCharacter.PickUp(gameObject);
				}
				yield return conversationUI.Play("Drawer/Use", gameObject);
			}
			else if (action == CSInteractableActions.UseWith)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(inspectLookAt, 0f);
				
				var item = (CSItem)other;
				
				print("Use with item: " + item.name);
				
				if (item is CSPaperClip)
				{
					yield return conversationUI.Play("Drawer/UseWithClip", gameObject);
					
					if (transform.FindChild("Pivot"))
					{
						yield return mainCharacter.PickUp(gameObject, transform.FindChild("Pivot").position - gameObject.transform.position);
					}
					else
					{
						yield return mainCharacter.PickUp(gameObject);
					}
					
					// This is a linear blend with t advancing by frame time. With the default
					// (-0.3, 0, 0), at t = 0.5 the drawer sits 0.15 units along negative x.
					var pInitial = transform.position;
					var pEnd = transform.position + displaceOnOpen;
					var t = 0f;
					while (t < 1f)
					{
						transform.position = pInitial + t * (pEnd - pInitial);
						t += Time.deltaTime;
						yield return null;
					}
					
					if (enableOnOpen.Length > 0 && !wasOpened)
					{
						yield return conversationUI.Play("Drawer/UseWithClipOpened", gameObject);
					}
					else
					{
						yield return conversationUI.Play("Drawer/UseWithClipOpenedEmpty", gameObject);
					}

					wasOpened = true;
					
					// The equipment key is set only when the drawer has objects to reveal, and it
					// is set again on each opening.
					if (enableOnOpen.Length > 0)
					{
						scene.state.Define("LaboratoryScene@EquipmentFound", "true");
					}
					
					for (int i = 0; i < enableOnOpen.Length; i++)
					{
						enableOnOpen[i].SetActive(true);
					}
					
					yield return mainCharacter.PickUp(gameObject);
					
					t = 0f;
					while (t < 1f)
					{
						transform.position = pEnd + t * (pInitial - pEnd);
						t += Time.deltaTime;
						yield return null;
					}
					// The loop's last step uses t just under 1, so the position is snapped to the
					// start to keep repeated openings from drifting.
					transform.position = pInitial;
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
