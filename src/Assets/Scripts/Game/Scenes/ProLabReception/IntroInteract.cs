using UnityEngine;
using System.Collections;

namespace ProLabReception
{
	/// <summary>
	/// This class performs the initial dialogue between main character and
	/// the receptionist at the beginning of the game.
	/// </summary>
	public class IntroInteract : MonoBehaviour {
		public CSCharacterController receptionist;
		
		private IEnumerator Start(){
			var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
			while(!scene.IsSceneTransitionDone()){
				yield return null;
			}
			
			// Skipped when the intro flag is already in the scene state.
			if(scene.state.IsDefined("ProlabReception@Intro")){
				yield break;
			}
			
			// Polls every frame until control of the main character is free, then holds it for the
			// whole dialogue.
			while(!scene.mainCharacter.TryAllocateControl())
			{
				yield return null;
			}
			
			// Pauses one second of game time before the characters turn.
			float t = 0;
			while(t < 1){
				t += Time.deltaTime;
				yield return null;
			}
			scene.mainCharacter.RotateTowards(receptionist.gameObject, 0);
			yield return receptionist.RotateTowards(scene.mainCharacter.gameObject, 0);
			yield return scene.conversationUI.Play ("Intro/WhatAreYouDoing", this.gameObject);
			scene.mainCharacter.DeallocateControl();
			yield return null;
		}

	}
}
