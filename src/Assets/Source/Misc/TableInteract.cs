/*
 * Drives the hand-off between tutorial steps. Inspect or Use walks to the table, hides
 * disableMarker and activates the use-with tutorial, which adds vodka to the inventory. Using the
 * vodka on the table hides that tutorial's markers, shows the vodka object, removes the item and
 * refreshes the items UI. After the conversation and a 0.7 s pause, it switches from the use-with
 * tutorial to the combine tutorial.
 */
using UnityEngine;
using System.Collections;

namespace Tutorial
{

public class TableInteract : CSInteractableObject
{
    public CSWaypoint location;
	
	public GameObject disableMarker;
	public UseWithObjectTutorial objectUseWithTutorial;
	
	public CombineWithTutorial combineWithTutorial;
	
    public GameObject tablePlatform;
    public GameObject vodka;

    public override CSInteractableActions GetAvailableActions()
    {
        return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
    }

    public override IEnumerator PerformAction(CSInteractableActions action, object other)
    {
        if (action == CSInteractableActions.Inspect)
        {
            yield return mainCharacter.MoveTo(location);
            yield return mainCharacter.RotateTowards(gameObject, 0);
			
            disableMarker.SetActive(false);
			// Activating the object is what runs the use-with tutorial's Start coroutine. Unity
			// calls Start only once per component, so a repeated Inspect or Use does not replay
			// it.
			objectUseWithTutorial.gameObject.SetActive(true);
			
            yield return conversationUI.Play("Table/Inspect", gameObject);
        }
        else if (action == CSInteractableActions.Use)
        {
            yield return mainCharacter.MoveTo(location);
            yield return mainCharacter.RotateTowards(gameObject, 0);

            disableMarker.SetActive(false);
			objectUseWithTutorial.gameObject.SetActive(true);

            yield return conversationUI.Play("Table/Use", gameObject);
        }
        else if (action == CSInteractableActions.UseWith)
        {
            if (other is CSVodka)
            {
                objectUseWithTutorial.interactMarker.SetActive(false);
                objectUseWithTutorial.interactMarker2.SetActive(false);

                yield return mainCharacter.MoveTo(location);
                yield return mainCharacter.RotateTowards(gameObject, 0);
                yield return mainCharacter.PickUp(gameObject);

                vodka.SetActive(true);
                // The items UI is not refreshed automatically, so UpdateItems is called right
                // after the inventory change.
                scene.items.RemoveFromInventory("Vodka");
                scene.itemsUI.UpdateItems();

                yield return conversationUI.Play("Table/UseWithObject", gameObject);
                yield return new WaitForSeconds(0.7f);

                objectUseWithTutorial.gameObject.SetActive(false);
                tablePlatform.SetActive(false);
                combineWithTutorial.gameObject.SetActive(true);

            }
            else
            {
                yield return conversationUI.Play("Unknown", gameObject);
                yield break;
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
