/*
 * Controls Morobir. After "Morobir/Talk", if "PoliceStation@MorobirGetsShot" is defined, a death
 * scene plays: Morobir dies, a blood stain fades in, the main character hears the last words and
 * runs off to the "GeekHome" scene. LoadData restores the aftermath when the scene is loaded
 * again, hiding this object and showing the stain. Inspect and talk both start from the same
 * location waypoint.
 */
using UnityEngine;
using System.Collections;

namespace PoliceStation
{
	public class MorobirInteract: CSInteractableObject {
		public CSWaypoint location;
		public GameObject rotateTowardBeforeDie;
		public CSWaypoint runAwayLocation;
		public GameObject mainCharacterRotateBeforeDie;
		public GameObject bloodStain;
		public CSWaypoint mainCharacterDieSentenceLocation;
		public AudioClip sniperRifle;
		public GameObject specialAudio;
		
		public override void LoadData ()
		{
			base.LoadData ();
			// Runs after base.LoadData. bloodStain may be null here, and only its activation is
			// skipped then.
			if(scene.state.IsDefined("PoliceStation@MorobirGetsShot"))
			{
				gameObject.SetActive(false);
				if(bloodStain != null){
					bloodStain.SetActive(true);
				}
			}
		}
		
		public override CSInteractableActions GetAvailableActions(){
			return CSInteractableActions.Inspect | CSInteractableActions.TalkTo;
		}
		
		/// <summary>
		/// Plays the sniperRifle clip once through this object's AudioSource at a 0.6 volume scale.
		/// </summary>
		void ShotFired(){
			audio.PlayOneShot(sniperRifle, 0.6f);
		}
		
		
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other){
			if(action == CSInteractableActions.TalkTo) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				// Morobir's turn is not yielded, so this coroutine waits only for the main
				// character's turn.
				GetComponent<CSCharacterController>().RotateTowards(mainCharacter.gameObject,0);
				yield return conversationUI.Play ("Morobir/Talk", this.gameObject);
				// The flag is read after the talk, so a value defined during that conversation
				// starts the death scene straight away; without it the talk just ends.
				if(scene.state.IsDefined("PoliceStation@MorobirGetsShot")){
					mainCharacter.RotateTowards(mainCharacterRotateBeforeDie, 0);
					yield return GetComponent<CSCharacterController>().RotateTowards(rotateTowardBeforeDie, 0);
					mainCharacter.BeginCrouch();
	    		    Animator morobirAnimator = GetComponent<Animator>();
					morobirAnimator.SetBool("Die", true);
	    		    // Timing of the scene: the Die animation starts, the ambient sound stops 1 s
	    		    // later, and the special audio object is switched on 4 s after that.
	    		    yield return new WaitForSeconds(1);
					scene.ambiendSoundControl.audio.Stop();
	    		    yield return new WaitForSeconds(4);
	    		    specialAudio.SetActive(true);
	    		    float t = 0;
					bloodStain.SetActive(true);
					Material m = bloodStain.renderer.material;
					
	    		    // Fades the stain in with alpha t / 5 over five seconds of game time; for
	    		    // example, alpha is 0.5 at t = 2.5.
	    		    while(t < 5){
						m.color = new Color(1, 1, 1, t / 5.0f);
						t+=Time.deltaTime;
						yield return null;
					}
					
	    		    mainCharacter.EndCrouch();
	    		    yield return mainCharacter.MoveTo(mainCharacterDieSentenceLocation);
	    		    yield return mainCharacter.RotateTowards(this.gameObject, 0);
	    		    mainCharacter.BeginCrouch();
	    		    yield return conversationUI.Play ("Morobir/Dying", this.gameObject);
	    		    mainCharacter.EndCrouch();
					mainCharacter.SetAnimationSpeed(mainCharacter.animationSpeed * 2.0f);
	    		    yield return mainCharacter.MoveTo(runAwayLocation);
	    		    // Not yielded, so the coroutine finishes without waiting for the scene load.
	    		    scene.LoadNewScene("GeekHome");
	    		}
			}
			else if(action == CSInteractableActions.Inspect) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play ("Morobir/Inspect", this.gameObject);
			}
			else{
				yield return conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}
