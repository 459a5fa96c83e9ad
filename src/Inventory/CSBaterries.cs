/*
 * Defines the batteries inventory item, registered with its base under the name "Batteries". On
 * Inspect, its action coroutine plays one of two conversations, chosen by whether a scene state
 * flag is defined. Every other action plays the "Unknown" conversation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSBaterries : CSItem {

	public CSBaterries() : base("Batteries") {
	}

	public override IEnumerator PerformAction(CSScene scene, CSInteractableActions action, CSItem other) {
		if(action == CSInteractableActions.Inspect) {
			if(scene.state.IsDefined("CabinetForward@BaterriesFilled")) {
				yield return scene.conversationUI.Play("Inventory/Baterries/InspectFilled", scene.gameObject);
			} else {
				yield return scene.conversationUI.Play("Inventory/Baterries/InspectEmpty", scene.gameObject);
			}
			yield break;
		}
		yield return scene.conversationUI.Play("Unknown", scene.gameObject);
		yield break;
	}
}
