/*
 * Defines the ink inventory item, named "Ink". On Inspect it plays the ink inspect conversation,
 * and every other action plays the "Unknown" conversation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSInk : CSItem {

	public CSInk() : base("Ink") {
	}

	public override IEnumerator PerformAction(CSScene scene, CSInteractableActions action, CSItem other) {
		if(action == CSInteractableActions.Inspect) {
			yield return scene.conversationUI.Play("Inventory/Ink/Inspect", scene.gameObject);
			yield break;
		}
		yield return scene.conversationUI.Play("Unknown", scene.gameObject);
		yield break;
	}
}
