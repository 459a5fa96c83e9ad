/*
 * Defines the crowbar inventory item, named "Crowbar". Its action coroutine plays the crowbar
 * inspect conversation on Inspect and the "Unknown" conversation for any other action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSCrowbar : CSItem {

	public CSCrowbar() : base("Crowbar") {
	}

	public override IEnumerator PerformAction(CSScene scene, CSInteractableActions action, CSItem other) {
		if(action == CSInteractableActions.Inspect) {
			yield return scene.conversationUI.Play("Inventory/Crowbar/Inspect", scene.gameObject);
			yield break;
		}
		yield return scene.conversationUI.Play("Unknown", scene.gameObject);
		yield break;
	}
}
