/*
 * Runs the use-with tutorial step once it holds control of the main character. It adds the Vodka
 * item and refreshes the items UI, waits 0.7 s, shows the first interact marker, plays the
 * conversation and releases control. TableInteract later hides both markers and removes the item.
 */
using UnityEngine;
using System.Collections;

namespace Tutorial
{
    
public class UseWithObjectTutorial : MonoBehaviour
{
	public GameObject interactMarker;
	public GameObject interactMarker2;

    IEnumerator Start()
    {
        var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

        while (!scene.mainCharacter.TryAllocateControl()) yield return null;
		
		scene.items.AddToInventory("Vodka");
        scene.itemsUI.UpdateItems();
		
		yield return new WaitForSeconds( 0.7f );

		interactMarker.SetActive( true );

		yield return scene.conversationUI.Play("UseWithTutorial", scene.gameObject);

        scene.mainCharacter.DeallocateControl();

        yield return null;
    }

}

}
