/*
 * Debug helper that waits each frame for the scene transition to finish, then adds the named item
 * and refreshes the item UI.
 */
using System.Collections;
using UnityEngine;

public class CSDefineItemDebug : MonoBehaviour
{

    public string itemName;

    IEnumerator Start()
    {

        CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

        while (!scene.IsSceneTransitionDone())
        {
            yield return null;
        }
        scene.items.AddToInventory(itemName);
        scene.itemsUI.UpdateItems();

    }



}
