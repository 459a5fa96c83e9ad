/*
 * Makes the eye scanner a gate between the lab's inside and outside areas. After the
 * "EyeScanner/Use" conversation, the value left in "Prolab@EyeScannerAction" picks the direction.
 * Steam is flushed, the tube opens, the main character walks through, the navigator switches to
 * the matching area, and the tube closes behind them. Any other value ends the action with no
 * movement.
 */
using System.Collections;
using UnityEngine;


namespace ProLab
{
	public class EyeScannerInteract : CSInteractableObjectEx
	{
		public CSWaypoint location;

		public CSWaypoint exitInsideLocation;

		public CSWaypoint exitOutsideLocation;

		public CSWaypoint insideLocation;

		public CSWaypoint outsideLocation;

		public MoveToInteractEx moveToNavigator;

		public TubeComponentController tubeComponent;
		
		public ParticleSystem steamSystem;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) 
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play ("EyeScanner/Inspect", this.gameObject);
			} 
			else if(action == CSInteractableActions.Use) 
			{
				// Cleared before the conversation, so a value stored by an earlier use cannot send
				// the character through again.
				this.scene.state.Set("Prolab@EyeScannerAction", null);
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play ("EyeScanner/Use", this.gameObject);
				
				var ac = this.scene.state.Get("Prolab@EyeScannerAction");
				
				if(ac == "GoOutside"){
					yield return StartCoroutine(FlushSteam());
					// Not awaited, so the walk toward exitOutsideLocation begins while the tube is
					// still opening; only the closing is waited for.
					StartCoroutine(this.tubeComponent.OpenToOutside());
					yield return mainCharacter.MoveTo(this.exitOutsideLocation);
					this.moveToNavigator.SwitchToNavigator("Outside");
					yield return mainCharacter.MoveTo(this.outsideLocation);
					yield return StartCoroutine(this.tubeComponent.CloseToOutside());
				} else if(ac == "GoInside"){
					// The first entry defines a flag and starts the steam without waiting, so the
					// steam plays during the "EyeScanner/FirstSucessEnter" line. Later entries
					// wait for the steam to finish instead.
					if(!this.scene.state.IsDefined("Prolab@EyeScannerFirstEnter")){
						this.scene.state.Define("Prolab@EyeScannerFirstEnter", "1");
						StartCoroutine(FlushSteam());
						yield return this.conversationUI.Play("EyeScanner/FirstSucessEnter", this.gameObject);
					} else 	{
						yield return StartCoroutine(FlushSteam());
					}
					StartCoroutine(this.tubeComponent.OpenToInside());
					yield return mainCharacter.MoveTo(this.exitInsideLocation);
					this.moveToNavigator.SwitchToNavigator("Inside");
					yield return mainCharacter.MoveTo(this.insideLocation);
					yield return StartCoroutine(this.tubeComponent.CloseToInside());
				}
			}
			else
			{
				yield return conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}

	    
		
		/// <summary>
		/// Returns only once the particle system stops playing, so a looping steamSystem would keep
		/// the caller waiting forever.
		/// </summary>
		private IEnumerator FlushSteam()
		{
			steamSystem.Play();
			while(steamSystem.isPlaying){
				yield return null;
			}
		}
	}
}
