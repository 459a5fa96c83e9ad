/*
 * Plays the laboratory introduction once, after the scene transition. An animator flag holds the
 * character on the ground while it takes control, gives the handkerchief if it is missing, waits
 * for Idle, plays "Introduction" and releases control.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LaboratoryRoom
{
	public class CharacterStartLying : MonoBehaviour
	{
		private IEnumerator Start()
		{
			var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
			
			while (!scene.IsSceneTransitionDone())
			{
				yield return null;
			}
			
			if (scene.state.IsDefined("LaboratoryScene@CharacterLyingDone"))
			{
				yield break;
			}
			
			// The key is defined before any waiting, so any later run of Start exits at the check
			// above.
			scene.state.Define("LaboratoryScene@CharacterLyingDone", "1");
			
			var animator = gameObject.GetComponent<Animator>();
			animator.SetBool("ForceStartFromGround", true);
			
			while (!scene.mainCharacter.TryAllocateControl())
			{
				yield return null;
			}
			
			var t = 0f;
			// This is animator time: at speed 0.5 the wait takes three seconds.
			while (t < 1.5f)
			{
				t += Time.deltaTime * animator.speed;
				yield return null;
			}
			
			if (!scene.items.HasInInventory("Handkerchief"))
			{
				scene.items.AddToInventory("Handkerchief");
				scene.itemsUI.UpdateItems();
			}
			
			animator.SetBool("ForceStartFromGround", false);
			
			while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
            {
				yield return null;
			}
			
			yield return scene.conversationUI.Play("Introduction", gameObject);
			
			scene.mainCharacter.DeallocateControl();
			
			yield return null;
		}
	}
}
