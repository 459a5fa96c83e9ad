/*
 * Keeps a list of inventory item names in step with "Inventory@<name>" keys in a CSSceneState,
 * plus a fixed table from each name to its CSItem behaviour object. The constructor rebuilds the
 * list from keys already in the state, so the inventory survives a save and reload through the
 * state alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CSItemsState
{
    List<string> items = new List<string>();
    CSSceneState state;
    /// <summary>
    /// Names in the table must be unique: a repeated name in the constructor makes Add throw.
    /// </summary>
    SortedList<string, CSItem> itemObjects = new SortedList<string, CSItem>();
    
    public CSItemsState(CSSceneState state)
    {
        this.state = state;
        SyncItems();
        itemObjects.Add("RoomKey", new CSRoomKey());
        itemObjects.Add("Paperclip", new CSPaperClip());
        itemObjects.Add("Papers", new CSPapers());
        itemObjects.Add("Handkerchief", new CSHandkerchief());
        itemObjects.Add("Vodka", new CSVodka());
        itemObjects.Add("JanitorKey", new CSJanitorKey());
        itemObjects.Add("ComputerAccessDevice", new CSComputerAccessDevice());
        itemObjects.Add("Crowbar", new CSCrowbar());
        itemObjects.Add("IDCard", new CSIDCard());
        itemObjects.Add("Laxative", new CSLaxative());
        itemObjects.Add("Pencil", new CSPencil());
        itemObjects.Add("Vaccine", new CSVaccine());
        itemObjects.Add("Flashlight", new CSFlashlight());
        itemObjects.Add("Ink", new CSInk());
        itemObjects.Add("Baterries", new CSBaterries());

        itemObjects.Add("LightBulb", new CSLightBulb());
        itemObjects.Add("LightSaber", new CSLightSaber());
    }

    public List<string> itemNames
    {
        get
        {
            return items;
        }
    }

    public CSItem GetItemObject(string name)
    {
        // The SortedList indexer throws KeyNotFoundException for a name that is not in the table.
        return itemObjects[name];
    }

    public void AddToInventory(string name)
    {
        items.Add(name);
        // The first add stores "0". Adding the same name again increments that value and also
        // appends a second list entry.
        state.DefineOrIncrement("Inventory@" + name);
    }

    public void RemoveFromInventory(string name)
    {
        // Removes one list entry but deletes the whole key, whatever count it held.
        if (!items.Remove(name))
            Debug.LogError("Failed to remove " + name);
        state.Undef("Inventory@" + name);
    }

    public bool HasInInventory(string name)
    {
        return items.Contains(name);
    }

    void SyncItems()
    {
        foreach (KeyValuePair<string, string> pair in state)
        {
            if (pair.Key.StartsWith("Inventory@"))
            {
                // 10 is the length of "Inventory@", so "Inventory@Pencil" yields "Pencil".
                items.Add(pair.Key.Substring(10));
            }
        }
    }
}
