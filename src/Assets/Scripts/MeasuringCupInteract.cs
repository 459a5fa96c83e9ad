/*
 * Runs the water puzzle shared by two linked measuring cups. Each cup keeps a CupState field
 * marked with StateVariable. A handkerchief goes into an empty cup; the pipe fills the other cup
 * with dirty water; pouring it onto the handkerchief gives BacteriaWater. The Bunsen burner then
 * gives HotWater, an "N2" tank gives HealtyWater, and drinking empties the cup. LoadData rebuilds
 * the visible handkerchief and water from the state, and the first drink runs AsistantEnter, which
 * sets the key that unlocks the door.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LaboratoryRoom
{
	public class MeasuringCupInteract : CSInteractableObject
	{
		/// <summary>
		/// Only an Empty cup takes the handkerchief or pipe water. Pouring needs a DirtyWater
		/// source and a WithHandkerchief target. The burner needs BacteriaWater, and the tank needs
		/// HotWater.
		/// </summary>
		private enum CupState
		{
			Empty,
			WithHandkerchief,
			DirtyWater,
			BacteriaWater,
			HotWater,
			HealtyWater
		}
		
		/// <summary>
		/// LoadData reads this value after base.LoadData and sets the visuals from it.
		/// </summary>
		[StateVariable]
		private CupState cupState = CupState.Empty;
		
		public CSWaypoint inspectLocation;
		
		/// <summary>
		/// Read in the pipe branch, so the pipe refuses to fill a cup while the other one already
		/// holds water.
		/// </summary>
		public MeasuringCupInteract otherCup;
		public GameObject waterInCup;
		public GameObject pipeWaterLocation;
		public GameObject handkerchief;
		public GameObject bunsenPlaceLocation;
		public GameObject holdPivot;
		public DoorInteract doorInteract;
		public CSCharacterController asistant;
		public CSWaypoint hideLocation;
		public CSWaypoint asistantLookLocation;
		public CSWaypoint asistantEndLocation;
		public CSCameraController cameraControl;
		public MeasuringCupInteract otherInteract;
		public CSWaypoint pourLocation;
		public AudioSource clickAudio;
		
		/// <summary>
		/// Scales only the water's z axis, from 0 to full (or the reverse) over two seconds. With z
		/// = 2.3 * scale / 2, t = 1 gives 1.15, which is half of full height.
		/// </summary>
		public IEnumerator AnimateWater(bool flowIn)
		{
			var t = 0f;
			while (t < 2f)
			{
				var scale = t;
				if (!flowIn)
				{
					scale = 2f - t;
				}
				waterInCup.transform.localScale = new Vector3(2.3f, 2.3f, 2.3f * scale / 2f);
				t += Time.deltaTime;
				yield return null;
			}
		}
		
		/// <summary>
		/// Passed to DrinkFromGlass as a callback. It starts the draining animation without waiting
		/// for it, so it runs alongside the drinking motion.
		/// </summary>
		private void OnDrinkAction()
		{
			StartCoroutine(AnimateWater(false));
		}
		
		public override void LoadData()
		{
			base.LoadData();
			
			if (scene.state.IsDefined("LaboratoryScene@EquipmentFound"))
			{
				gameObject.SetActive(true);
			}
			
			print("Cup state " + cupState);
			
			if (cupState == CupState.WithHandkerchief)
			{
				handkerchief.SetActive(true);
			}

			// Any water state shows the water at full height right away, because the fill
			// animation is not replayed on load.
			if (cupState == CupState.BacteriaWater || cupState == CupState.DirtyWater || cupState == CupState.HealtyWater || cupState == CupState.HotWater)
			{
				waterInCup.SetActive(true);
				waterInCup.transform.localScale = new Vector3(2.3f, 2.3f, 2.3f);
			}
		}

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith | CSInteractableActions.CombineWith;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if (action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0f);
				
				switch (cupState)
				{
				case CupState.Empty:
					yield return conversationUI.Play("MeasuringCup/InspectEmpty", gameObject);
					break;
				case CupState.BacteriaWater:
					yield return conversationUI.Play("MeasuringCup/InspectBacteria", gameObject);
					break;
				case CupState.DirtyWater:
					yield return conversationUI.Play("MeasuringCup/InspectDirty", gameObject);
					break;
				case CupState.HotWater:
					yield return conversationUI.Play("MeasuringCup/InspectHot", gameObject);
					break;
				case CupState.HealtyWater:
					yield return conversationUI.Play("MeasuringCup/InspectHealty", gameObject);
					break;
				}
			}
			else if (action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0f);

				switch (cupState)
				{
				case CupState.Empty:
					yield return conversationUI.Play("MeasuringCup/UseEmpty", gameObject);
					break;
				case CupState.BacteriaWater:
					yield return conversationUI.Play("MeasuringCup/UseBacteria", gameObject);
					break;
				case CupState.DirtyWater:
					yield return conversationUI.Play("MeasuringCup/UseDirty", gameObject);
					break;
				case CupState.HotWater:
					yield return conversationUI.Play("MeasuringCup/UseHot", gameObject);
					break;
				case CupState.HealtyWater:
					yield return conversationUI.Play("MeasuringCup/UseHealty", gameObject);
					// The grip point is the offset from the cup origin to holdPivot, and the
					// callback drains the water during the drink.
					yield return mainCharacter.DrinkFromGlass(gameObject, OnDrinkAction, holdPivot.transform.position - gameObject.transform.position);
					yield return conversationUI.Play("MeasuringCup/UseHealtyFinish", gameObject);
					
					// The cup is emptied before the assistant sequence. A later Use therefore
					// finds it Empty, even if that sequence runs long.
					cupState = CupState.Empty;
					
					// Runs only once, because AsistantEnter defines this key as its last state
					// change.
					if (!scene.state.IsDefined("LaboratoryScene@AsistantEntered"))
					{
						yield return StartCoroutine(AsistantEnter());
					}
					yield return null;
					break;
				}
				
				yield break;
			}
			else if (action == CSInteractableActions.UseWith)
			{
				if (other is CSHandkerchief)
				{
					yield return mainCharacter.MoveTo(inspectLocation);
					yield return mainCharacter.RotateTowards(gameObject, 0f);
					
					// The handkerchief fits only into an Empty cup. The selection is cleared
					// before the item leaves the inventory, and the item UI is refreshed to match.
					if (cupState == CupState.Empty)
					{
						yield return conversationUI.Play("MeasuringCup/HandkerchiefCombine", gameObject);
						
						itemUI.DeselectCurrent();
						
						handkerchief.SetActive(true);
						scene.items.RemoveFromInventory((other as CSHandkerchief).name);
						itemUI.UpdateItems();

						cupState = CupState.WithHandkerchief;
						yield return null;
					}
					else
					{
						yield return conversationUI.Play("MeasuringCup/HandkerchiefCombineFail", gameObject);
					}
				}
				else
				{
					yield return conversationUI.Play("Unknown", gameObject);
				}
				
				yield break;
			}
			else if (action == CSInteractableActions.CombineWith)
			{
				if (other is PipeInteract)
				{
					var pipeInteract = other as PipeInteract;
					
					print("Interact with pipe");

					yield return mainCharacter.MoveTo(inspectLocation);
					yield return mainCharacter.RotateTowards(gameObject, 0f);

					// A cup holding the handkerchief gets its own refusal line; any water state
					// gets "AlreadyFull".
					if (cupState != CupState.Empty)
					{
						if (cupState == CupState.WithHandkerchief)
						{
							yield return conversationUI.Play("MeasuringCup/PipeWithHandkerchiefFail", gameObject);
						}
						else
						{
							yield return conversationUI.Play("MeasuringCup/AlreadyFull", gameObject);
						}
						yield break;
					}
					
					if (otherCup.cupState != CupState.Empty
					    && otherCup.cupState != CupState.WithHandkerchief)
					{
						yield return conversationUI.Play("MeasuringCup/CombinePipeFailOneAlreadyFull", gameObject);
						yield break;
					}
					
					// The start position is saved so the cup can be set back in the same place
					// after filling.
					var cupOriginalLocation = transform.position;

					yield return mainCharacter.Grab(gameObject, holdPivot.transform.position - gameObject.transform.position);
					yield return mainCharacter.MoveTo(pipeInteract.inspectLocation);
					yield return mainCharacter.RotateTowards(pipeWaterLocation, 0f);
					yield return conversationUI.Play("MeasuringCup/CombinePipe", gameObject);
					yield return mainCharacter.Place(pipeWaterLocation.transform.position, null, true);

					// Character animation runs at one hundredth of its speed during the two-second
					// fill, then goes back to the saved value.
					var animationSpeed = mainCharacter.animationSpeed;
					mainCharacter.SetAnimationSpeed(animationSpeed / 100f);
					cupState = CupState.DirtyWater;
					
					// The pipe's water effect is started and stopped here only when the tap is
					// closed, so an open tap keeps running.
					if (!pipeInteract.IsWaterOpen())
					{
						pipeInteract.water.Play();
					}
					
					yield return StartCoroutine(AnimateWater(true));
					
					if (!pipeInteract.IsWaterOpen())
					{
						pipeInteract.water.Stop();
					}

					mainCharacter.SetAnimationSpeed(animationSpeed);
					
					yield return mainCharacter.MoveTo(inspectLocation);
					yield return mainCharacter.RotateTowards(cupOriginalLocation, 0f);
					yield return mainCharacter.Place(cupOriginalLocation, gameObject, false);
					yield return null;
				}
				else if (other is MeasuringCupInteract)
				{
					var otherCupInteract = other as MeasuringCupInteract;
					
					print("Interact with other measuring cup");
					
					MeasuringCupInteract cup1, cup2;

					// This cup's state sets the pour direction. If it holds dirty water it is the
					// source; otherwise the other cup is taken as the source. For example, if this
					// cup holds the handkerchief and the other holds DirtyWater, cup1 is the other
					// cup and the check below passes.
					if (cupState == CupState.DirtyWater)
					{
						cup1 = this;
						cup2 = otherCupInteract;
					}
					else
					{
						cup1 = otherCupInteract;
						cup2 = this;
					}
					
					yield return mainCharacter.MoveTo(cup1.inspectLocation);
					yield return mainCharacter.RotateTowards(cup1.gameObject, 0f);

					if (cup1.cupState != CupState.DirtyWater 
					    || cup2.cupState != CupState.WithHandkerchief)
					{
						yield return conversationUI.Play("MeasuringCup/CombineOtherCupFail", gameObject);
						yield return null;
						yield break;
					}

					yield return conversationUI.Play("MeasuringCup/CombinePourOtherCup", cup1.gameObject);
					
					// At the pour moment the callback starts both animations side by side: cup2
					// fills while cup1 drains.
					yield return mainCharacter.Pour(
						cup1.gameObject, 
						cup2.gameObject, 
						()=>
					    {
							StartCoroutine(cup2.AnimateWater(true));
							StartCoroutine(cup1.AnimateWater(false));
						},
						holdPivot.transform.position - gameObject.transform.position);
					
					// States change only after the pour finishes. The handkerchief is hidden after
					// the done line, so it stays visible while the line plays.
					cup1.cupState = CupState.Empty;
					cup2.cupState = CupState.BacteriaWater;
					
					yield return conversationUI.Play("MeasuringCup/CombinePourOtherDone", cup1.gameObject);
					
					cup2.handkerchief.SetActive(false);
					yield return null;
				}
				else if (other is BunsenBurnerInteract)
				{
					var bunsenInteract = other as BunsenBurnerInteract;
					
					print("Interact with bunsen burner");

					yield return mainCharacter.MoveTo(inspectLocation);
					yield return mainCharacter.RotateTowards(gameObject, 0f);
					
					// Only BacteriaWater can be heated. DirtyWater, Empty and HealtyWater each
					// play their own line before the exit.
					if (cupState != CupState.BacteriaWater)
					{
						if (cupState == CupState.DirtyWater)
						{
							yield return conversationUI.Play("MeasuringCup/CombineWithBunsenBurnerDirtyWaterFail", gameObject);
						}
						else if (cupState == CupState.Empty)
						{
							yield return conversationUI.Play("MeasuringCup/CombineWithBunsenBurnerFail", gameObject);
						}
						else if (cupState == CupState.HealtyWater)
						{
							yield return conversationUI.Play("Unknown", gameObject);
						}
						yield break;
					}
					
					var cupOriginalLocation = transform.position;

					yield return mainCharacter.Grab(gameObject, holdPivot.transform.position - gameObject.transform.position);
					yield return mainCharacter.MoveTo(bunsenInteract.inspectLocation);
					yield return mainCharacter.RotateTowards(bunsenPlaceLocation, 0f);
					yield return conversationUI.Play("MeasuringCup/CombineBunsenBurner", gameObject);
					yield return mainCharacter.Place(bunsenPlaceLocation.transform.position, null, false);
					
					// If the player has not lit the burner, the flame is shown only for the
					// heating and hidden afterwards; the burner's own flag is never changed.
					if (!bunsenInteract.IsBurnerFlamed())
					{
						bunsenInteract.flame.SetActive(true);
					}
					
					// The wait is counted in character animation time: five seconds at
					// animationSpeed 1, or 2.5 seconds at 2.
					var t = 0f;
					while (t < 5f)
					{
						t += Time.deltaTime * mainCharacter.animationSpeed;
						yield return null;
					}
					
					if (!bunsenInteract.IsBurnerFlamed())
					{
						bunsenInteract.flame.SetActive(false);
					}
					
					yield return conversationUI.Play("MeasuringCup/CombineBunsenBurnerDone", gameObject);
					
					// The cup is picked up from the burner, and its state becomes HotWater before
					// the walk back.
					yield return mainCharacter.Grab(gameObject, holdPivot.transform.position - gameObject.transform.position);
					cupState = CupState.HotWater;
					yield return mainCharacter.MoveTo(inspectLocation);
					yield return mainCharacter.RotateTowards(cupOriginalLocation, 0f);
					yield return mainCharacter.Place(cupOriginalLocation, gameObject, false);
				}
				else if (other is TankInteract)
				{
					var tankInteract = other as TankInteract;
					
					print("Interact with tank");

					yield return mainCharacter.MoveTo(tankInteract.inspectLocation);
					yield return mainCharacter.RotateTowards(tankInteract.gameObject, 0f);
					
					if (cupState != CupState.HotWater)
					{
						yield return conversationUI.Play("MeasuringCup/CombineTankFail", gameObject);
						yield break;
					}
					
					// Only a tank whose gasType is "N2" finishes the puzzle; any other gas plays
					// "Unknown".
					if (tankInteract.gasType != "N2")
					{
						yield return conversationUI.Play("Unknown", gameObject);
						yield break;
					}
					
					var tankOriginalLocation = tankInteract.transform.position;

					yield return mainCharacter.Grab(tankInteract.gameObject, new Vector3(-0.05f, 0.35f, -0.05f));
					yield return mainCharacter.MoveTo(pourLocation);
					yield return mainCharacter.RotateTowards(gameObject, 0f);
					yield return conversationUI.Play("MeasuringCup/CombineTank", gameObject);
					yield return mainCharacter.Place(gameObject.transform.position, null, true);
					
					var animSpeed = mainCharacter.animationSpeed;
					mainCharacter.SetAnimationSpeed(animSpeed / 100f);
					
					if (tankInteract.gas != null)
					{
						tankInteract.gas.Play();
					}
					
					// The tank turns 20 degrees per second for one second, holds for two seconds,
					// then turns back at the same rate. Each phase total depends on frame times,
					// so it ends close to its start rotation.
					var t = 0f;
					while (t < 1f)
					{
						var dt = Time.deltaTime;
						tankInteract.transform.Rotate(0f, dt * 20f, 0f, Space.Self);
						t += dt;
						yield return null;
					}
					
					t = 0f;
					while (t < 2f)
					{
						var dt = Time.deltaTime;
						t += dt;
						yield return null;
					}
					
					t = 0f;
					while (t < 1f)
					{
						var dt = Time.deltaTime;
						tankInteract.transform.Rotate(0f, -dt * 20f, 0f, Space.Self);
						t += dt;
						yield return null;
					}
					
					if (tankInteract.gas != null)
					{
						tankInteract.gas.Stop();
					}
					
					// Animation speed is restored before the state changes and the tank is carried
					// back.
					mainCharacter.SetAnimationSpeed(animSpeed);
					
					cupState = CupState.HealtyWater;

					yield return mainCharacter.MoveTo(tankInteract.inspectLocation);
					yield return mainCharacter.RotateTowards(tankOriginalLocation, 0f);
					yield return mainCharacter.Place(tankOriginalLocation, gameObject, false);
				}
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
		}
		
		/// <summary>
		/// The assistant's visit. After a click and a line, the character crouches at hideLocation
		/// and the camera switches to follow the assistant. The door opens and the camera pulls
		/// back; the assistant walks in, speaks and walks out. The door then closes, the crouch
		/// ends, the camera returns, the assistant is hidden and the door-unlocking key is defined.
		/// </summary>
		IEnumerator AsistantEnter()
		{
			clickAudio.Play();

			yield return conversationUI.Play("AsistentEnter/UnlockingDoor", gameObject);

			yield return mainCharacter.MoveTo(hideLocation);
			
			mainCharacter.BeginCrouch();

			// The mask weights only x and z and gives rotation zero weight, so the match moves the
			// body over the hiding spot without changing height or facing. Matching starts at
			// normalized time 0.2.
			mainCharacter.GetComponent<Animator>().MatchTarget(hideLocation.transform.position, Quaternion.identity, AvatarTarget.Body, new MatchTargetWeightMask(new Vector3(1,0,1), 0f), 0.2f);
			
			var follow = new CSCameraFollow();
			
			follow.navigator = cameraControl.waypointNavigator;
			follow.target = asistant.gameObject;
			follow.distance = cameraControl.distance;
			
			cameraControl.PushTransition(follow, 2f);
			
			doorInteract.Open();

			var baseDistance = cameraControl.distance;
			var t = 0f;
			// Distance grows as base * (1 + t): at t = 0.5 it is 1.5 times base, and it ends near
			// double.
			while (t < 1f)
			{
				cameraControl.distance = baseDistance * (1f + t);
				t += Time.deltaTime;
				yield return null;
			}
			
			asistant.gameObject.SetActive(true);
			
			yield return asistant.MoveTo(asistantLookLocation);
			
			yield return conversationUI.Play("AsistentEnter/CannotFindDocument", gameObject);
			
			yield return asistant.MoveTo(asistantEndLocation);
			
			doorInteract.Close();
			
			mainCharacter.EndCrouch();
			
			cameraControl.PopTransition(1f);

			asistant.gameObject.SetActive(false);
			
			// Here t rises before use, so the distance falls from just under twice base toward
			// base. It is then set to base exactly.
			t = 0f;
			while (t < 1f)
			{
				t += Time.deltaTime;
				cameraControl.distance = baseDistance * (2f - t);
				yield return null;
			}
			cameraControl.distance = baseDistance;
			
			// Defined after the visit ends. This unlocks the door and stops the drink from
			// starting the visit again.
			scene.state.Define("LaboratoryScene@AsistantEntered", "1");
			
			yield return conversationUI.Play("AsistentEnter/Exit", gameObject);
			
			yield break;
		}
	}
}
