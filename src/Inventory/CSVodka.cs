/*
 * Defines the vodka inventory item, named "Vodka". Its action coroutine plays the vodka inspect
 * conversation on Inspect and the "Unknown" conversation for every other action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSVodka : CSItem {

	public CSVodka() : base("Vodka") {
	}

	public override IEnumerator PerformAction(CSScene scene, CSInteractableActions action, CSItem other) {
		if(action == CSInteractableActions.Inspect) {
			yield return scene.conversationUI.Play("Inventory/Vodka/Inspect", scene.gameObject);
			yield break;
		}
		yield return scene.conversationUI.Play("Unknown", scene.gameObject);
		yield break;
	}
}
