/*
 * Drives an animated character: public methods start coroutines that set Animator parameters and
 * then poll layer 0's state until the motion they started has begun or ended. Update pushes the
 * shared distance and direction fields to the animator each frame, applies the hand IK fields
 * handIKTarget and handIKWeight, and tracks a single-tap sequence that can cut a walk short.
 * LateUpdate carries grabbedObject along with pickUpHand. Walking follows a waypoint path from the
 * target's navigator and turns on the spot when the heading is too far off. GrabCoroutine is the
 * only code that sets grabbedObject, and Place, Attack and the tilt steps of drinking and pouring
 * use it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The required Animator lets Start's GetComponent call find one, so later animator calls have a
/// component to work on.
/// </summary>
[RequireComponent(typeof(Animator))]
public class CSCharacterController : MonoBehaviour {
	
	/// <summary>
	/// Stages of the tap interruption: None until a single touch begins, ButtonDown until that
	/// touch ends, then Interupt. In Interupt the walk coroutines stop at the current waypoint
	/// instead of going on.
	/// </summary>
	enum InteruptStage { None, ButtonDown, Interupt };
	
	/// <summary>
	/// Written by the walk and rotation coroutines and sent to the animator as "Distance" every
	/// Update.
	/// </summary>
	float distance;
	/// <summary>
	/// Heading in degrees, signed (positive means turn right), sent as "Direction" each frame and
	/// also used as the turn amount for idle rotation.
	/// </summary>
	float direction;
	/// <summary>
	/// Scales both animator playback and every local timer (t += deltaTime * animationSpeed), so a
	/// value of 0.5 makes each timed phase last twice as long. Changing the field directly after
	/// Start leaves animator.speed as it was; SetAnimationSpeed changes both.
	/// </summary>
	public float animationSpeed = 1.0f;
	Animator animator;
	/// <summary>
	/// A plain flag with no owner recorded: any caller can release it.
	/// </summary>
	bool isControlled = false;
	
	/// <summary>
	/// LateUpdate places the held object at this transform's position plus the rotated offset.
	/// </summary>
	public GameObject pickUpHand;
	
	/// <summary>
	/// While animateGrab is set, Update moves handIKTarget to this anchor every frame.
	/// </summary>
	public GameObject grabAnchor;
	
	/// <summary>
	/// Optional. When set, it is switched on only while handIKWeight is above zero, and its
	/// transition is then forced to 1, so the weight works as an on/off switch, not a blend.
	/// </summary>
	public IKLimb ik;
	
	bool allowMoveToInterupt = false;
	InteruptStage moveToInterupt = InteruptStage.None;
	
	/// <summary>
	/// Cleared when two or more touches appear and restored only when all fingers lift, so the end
	/// of a multi-finger gesture is not read as a tap.
	/// </summary>
	bool isTouchValid = true;
	
	/// <summary>
	/// While true, the hand IK target follows grabAnchor. PlaceCoroutine clears it;
	/// TransitionFromPickToGrab and the drink and pour routines set it.
	/// </summary>
	bool animateGrab = false;
	float grabTime = 0;
	Vector3 handIKTarget = Vector3.zero;
	/// <summary>
	/// Character forward at the moment the grab finished. LateUpdate turns grabbedObjectOffset by
	/// the yaw gained since then.
	/// </summary>
	Vector3 frontVectorStartGrab;
	float handIKWeight = 0;
	GameObject grabbedObject = null;
	/// <summary>
	/// Offset of the held object from the hand, in the heading frame of frontVectorStartGrab.
	/// </summary>
	Vector3 grabbedObjectOffset = Vector3.zero;
	
	/// <summary>
	/// Copies the inspector speed to the animator, so a value set before play takes effect.
	/// </summary>
	void Start() {
		animator = gameObject.GetComponent<Animator>();
		animator.speed = animationSpeed;
	}
	
	public void SetAnimationSpeed(float speed) {
		animationSpeed = speed;
		animator.speed = speed;
	}
	
	/// <summary>
	/// Tries to the allocate control.
	/// </summary>
	/// <returns>
	/// True if the camera control was successful.
	/// </returns>
	public bool TryAllocateControl() {
		// Returns false without changes when control is already held, so only one caller at a time
		// gets true.
		if(isControlled) {
			return false;
		}
		isControlled = true;
		return true;
	}
	
	/// <summary>
	/// Throws when control is not held, so each DeallocateControl must follow a successful
	/// TryAllocateControl.
	/// </summary>
	public void DeallocateControl() {
		if(!isControlled)
			throw new System.InvalidOperationException("Cannot deallocate control on non-controlled object");
		isControlled = false;
		print("Deallocated");
	}
	
	public bool IsControlled() {
		return isControlled;
	}
	
	public void EnableMoveToInterupt() {
		allowMoveToInterupt = true;
	}
	
	/// <summary>
	/// Also resets the stage. Otherwise an Interupt left over from the last walk would stop the
	/// next walk at its first waypoint, because Update never leaves Interupt by itself.
	/// </summary>
	public void DisableMoveToInterupt() {
		allowMoveToInterupt = false; 
		moveToInterupt = InteruptStage.None;
	}
	
	/// <summary>
	/// Without an avatar the whole frame is skipped, including IK updates and tap tracking.
	/// </summary>
	void Update () {
		if(animator.avatar == null)
			return;
		animator.SetFloat("Distance", distance);
		animator.SetFloat("Direction", direction);
		
		// grabTime only grows here; the hand target is moved to the anchor every frame so the hand
		// follows the anchor as the body animates.
		if(animateGrab) {
			grabTime += Time.deltaTime * animationSpeed;
			handIKTarget = grabAnchor.transform.position;
		}
		
		if(ik != null) {
			if(handIKWeight > 0)
				ik.IsEnabled = true;
			else ik.IsEnabled = false;
			ik.transition = handIKWeight > 0 ? 1.0f : 0f;
			ik.target.position = handIKTarget;
		}
		
		// Tracking stops once Interupt is reached, so the stage stays Interupt until
		// DisableMoveToInterupt resets it.
		if(allowMoveToInterupt && moveToInterupt != InteruptStage.Interupt) {
			bool justPressed = false;

			bool justDown = false;
			
			// One finger lifting while the touch is still valid counts as a press; touches under
			// way when validity was lost are ignored.
			if(Input.touchCount == 1) {
				if(Input.GetTouch(0).phase == TouchPhase.Ended && isTouchValid)
					justPressed = true;
			}
			
			if(Input.touchCount == 1) {
							
				if(Input.GetTouch(0).phase == TouchPhase.Began && isTouchValid)
					justDown = true;
				}
			
			// Any second finger cancels a half-finished tap, returning ButtonDown to None.
			if(Input.touchCount >= 2) {
				isTouchValid = false;
				moveToInterupt = InteruptStage.None;
			}
				
			if(Input.touchCount == 0)
				isTouchValid = true;
			
			// Example: frame 10 sees a single touch Began, so None becomes ButtonDown; frame 25
			// sees it Ended, so ButtonDown becomes Interupt. An Ended with no earlier Began
			// changes nothing.
			if(moveToInterupt == InteruptStage.None && justDown)
				moveToInterupt = InteruptStage.ButtonDown;
			else if (moveToInterupt == InteruptStage.ButtonDown && justPressed)
				moveToInterupt = InteruptStage.Interupt;
		}
	}
	
	/// <summary>
	/// Runs after Update, so the hand position used for the held object has this frame's animation
	/// applied.
	/// </summary>
	void LateUpdate() {
		if(grabbedObject != null) {
			var currentDirection = transform.forward;
			float angle = Vector3.Angle(currentDirection,frontVectorStartGrab);
			// The cross-product y term gives the turn side. Example: forward went from (0,0,1) to
			// (1,0,0), a right turn; the term is 0*0 - 1*1 = -1, so angle stays +90, c=0, s=1, and
			// an offset (0,0,1) becomes (1,0,0), staying in front of the character.
			if((frontVectorStartGrab.x*currentDirection.z - frontVectorStartGrab.z*currentDirection.x) > 0)
				angle = -angle;
			float c = Mathf.Cos(angle*Mathf.Deg2Rad);
			float s = Mathf.Sin(angle*Mathf.Deg2Rad);
			// Copying keeps y as it is, since the turn is only about the vertical axis.
			var tmpOffset = grabbedObjectOffset;
			tmpOffset.x = c * grabbedObjectOffset.x + s * grabbedObjectOffset.z;
			tmpOffset.z = c * grabbedObjectOffset.z - s * grabbedObjectOffset.x;
			grabbedObject.transform.position = pickUpHand.transform.position + tmpOffset;
		}
	}
	
	/// <summary>
	/// Does when animation start.
	/// </summary>
	/// <param name='name'>
	/// Name.
	/// </param>
	/// <param name='action'>
	/// Action.
	/// </param>
	public Coroutine DoWhenAnimationStart(string name, Action action) {
		return StartCoroutine(DoWhenAnimationStartCoroutine(name, action));
	}
	
	/// <summary>
	/// Polls once per frame until layer 0's current state has the given name, then runs action
	/// once. If that state is never entered, the coroutine keeps polling for as long as this
	/// component runs it.
	/// </summary>
	IEnumerator DoWhenAnimationStartCoroutine(string name, Action action) {
		while(!animator.GetCurrentAnimatorStateInfo(0).IsName(name))
			yield return null;
		print ("Action" + name);
		action();
	}

	
	/// <summary>
	/// Hashes of full state paths, compared by the wait coroutines against
	/// AnimatorStateInfo.nameHash.
	/// </summary>
	public static int walkState = Animator.StringToHash("Base Layer.Walk");
	public static int idleState = Animator.StringToHash("Base Layer.Idle");
	public static int drinkState = Animator.StringToHash("Base Layer.Drink");
	public static int idleRotateState = Animator.StringToHash("Base Layer.Idle Rotate");
	
	public Coroutine MoveTo(CSWaypoint target) {
		return StartCoroutine(MoveToCoroutine(target));		
	}
	
	public Coroutine MoveToEx(CSWaypoint target, Vector3 position) {
		return StartCoroutine(MoveToExCoroutine(target, position));
	}
	
	public Coroutine WaitForAnimationEnd(string name) {
		int id = Animator.StringToHash(name);
		return WaitForAnimationEnd(id);
	} 
	
	/// <summary>
	/// The returned Coroutine can be yielded on, so a caller resumes when the state is left.
	/// </summary>
	public Coroutine WaitForAnimationEnd(int id) {
		return StartCoroutine(WaitForAnimationEndCoroutine(id));
	}
	
	public Coroutine WaitForAnimationStart(int id) {
		return StartCoroutine(WaitForAnimationStartCoroutine(id));
	}
	
	public Coroutine WaitForAnimationStart(string name) {
		int id = Animator.StringToHash(name);
		return StartCoroutine(WaitForAnimationStartCoroutine(id));
	}
	
	
	#region Animation Routines
	
	/// <summary>
	/// Finishes on the first frame that layer 0 is in any other state. If the state is not current
	/// when it starts, it finishes at once.
	/// </summary>
	IEnumerator WaitForAnimationEndCoroutine(int animation) {
		while(true) {
			int currentState = animator.GetCurrentAnimatorStateInfo(0).nameHash;
			if(currentState == animation)
				yield return null;
			else break;
		}
	}
	
	/// <summary>
	/// Only a transition of layer 0 into the state counts, read from the next-state info. Being in
	/// the state already, or entering it with no transition, keeps it waiting.
	/// </summary>
	IEnumerator WaitForAnimationStartCoroutine(int animation) {
		while(true) {
			if(animator.IsInTransition(0)) {
				AnimatorStateInfo info = animator.GetNextAnimatorStateInfo(0);
				if(info.nameHash == animation)
					break;
				else yield return null;
			} else yield return null;
		}
	}
	
	/// <summary>
	/// Plans a path from the waypoint nearest the character to target, then walks it one frame at a
	/// time by setting distance and direction and letting the animator's root motion move the body.
	/// It stops at the target, or earlier after a tap interrupt, and waits for the walk state to
	/// end.
	/// </summary>
	IEnumerator MoveToCoroutine(CSWaypoint target) {
		CSWaypointNavigator navigator = target.waypointNavigator;
		CSWaypoint start = navigator.FindClosestWaypoint(transform.position);
		var path = navigator.FindBestPath(start, target);
		if(path == null) {
			print("Path not found");
			yield break;
		}
				
		
		// projection of the first part of the path onto the path
		// determines whether the person needs to move onto the first part
		if(path.Count >= 2) {
			Vector2 pp;
			// fp is the character's position along segment path[0]→path[1]. Example: standing
			// halfway gives 0.5, so path[0] is dropped and the walk heads straight for path[1]
			// instead of going back. At 0 or below, or 1 or above, path[0] is kept.
			float fp = CSWaypointNavigator.ClosestPointOnLine(
				CSWaypointNavigator.ToVec2Proj(path[0].transform.position), 
				CSWaypointNavigator.ToVec2Proj(path[1].transform.position), 
				CSWaypointNavigator.ToVec2Proj(transform.position), 
				out pp);

			print(fp);

			if(fp > 0 && fp < 1) {
				path.RemoveAt(0);
			}
		}
		
		// Footstep loop pitched with animationSpeed so the sound speeds up with the animation;
		// volume and pitch are restored after the loop.
		AudioClip clip = Resources.Load("FootstepsMale") as AudioClip;
		audio.loop = true;
		audio.volume = 0.3f;
		audio.clip = clip;
		audio.pitch = 1.13333333f * animationSpeed;
		audio.Play();
		
		// isFirstWaypoint allows only 15 degrees of heading error before turning on the spot at
		// the very start of the walk.
		int currentTargetId = 0;
		bool isFirstWaypoint = true;
		
		// Set animation direction
		direction = 0;
		
		// Each pass either skips to the next waypoint with no yield, or steers and yields one
		// frame.
		while(currentTargetId < path.Count) {
			CSWaypoint cw = path[currentTargetId];
			
			Vector2 targetDelta = new Vector2(cw.transform.position.x - transform.position.x,
			                                  cw.transform.position.z - transform.position.z);
			
			float targetDist = targetDelta.magnitude;
			
			// When interrupted, the waypoint-advance branch is skipped, so the character stops
			// within 0.4 of whatever waypoint it is heading to, even if that waypoint is not the
			// target.
			if(moveToInterupt == InteruptStage.Interupt)
			{
				if(targetDist < 0.4f) {
					distance = direction = 0;
					break;
				}
			}
			else {
				//reached the current waypoint, if it was not the last, go to next
				if(cw != target && targetDist < cw.size) {
					// An intermediate waypoint counts as reached within its own size radius; the
					// target itself needs the fixed 0.4.
					currentTargetId++;
					isFirstWaypoint = false;
					continue;
				}
				//if it was the last, we are done
				if(cw == target && targetDist < 0.4f) {
					distance = direction = 0;
					break;
				}
			}
			
			Vector3 currentDirection = transform.forward;
			Vector3 targetDirection = cw.transform.position - transform.position;
			
			
			targetDirection.y = 0; currentDirection.y = 0;
			
			float angle = Vector3.Angle(targetDirection.normalized, currentDirection.normalized);
			
			// Caps the allowed heading error at 60 degrees. Example: maxAngle 90 gives 60,
			// maxAngle 30 gives 30.
			float maxAngle = 60 < cw.maxAngle ? 60 : cw.maxAngle;
			
			// see if the current angle is more than allowed, if so, stop and rotate
			if(angle > maxAngle || (isFirstWaypoint && angle > 15) || (!isFirstWaypoint && currentTargetId > 0 && angle > path[currentTargetId-1].maxAngle)) {
				while(true) {
					// animate in idle, just rotate
					currentDirection = transform.forward;
					targetDirection = cw.transform.position - transform.position;
					targetDirection.y = 0; currentDirection.y = 0;
					angle = Vector3.Angle(targetDirection.normalized, currentDirection.normalized);

					// 180 * 8 is 1440 degrees per second; at 60 frames per second that is 24
					// degrees per frame.
					float currentRotate = Time.deltaTime * 180 * 8;

					// compute angle sign (which side of rotation we are on?)
					if(((targetDirection.x * currentDirection.z) - (targetDirection.z * currentDirection.x)) < 0) {
						// Negative means the target is to the left. Example: forward (0,0,1),
						// target (-1,0,0) gives -1*1 - 0*0 = -1, so the turn is negative, toward
						// the left.
						angle = -angle;
					}

					// The last step turns by exactly the remaining angle, so the turn does not go
					// past the target heading.
					if(Mathf.Abs(angle) < currentRotate) {
						transform.Rotate(0, angle, 0, Space.World);
						break;
					}

					transform.Rotate(0, Mathf.Sign(angle) * currentRotate, 0, Space.World);
					yield return null;
				}
			}
			
			// compute angle sign (which side of rotation we are on?)
			if(((targetDirection.x * currentDirection.z) - (targetDirection.z * currentDirection.x)) < 0)
				angle = -angle;
			
			// Distance never drops below 1, so the walk blend stays engaged right up to the stop
			// test. Direction eases toward angle at 180 degrees per second. Example: from 0 toward
			// 40 at 60 fps, it moves 3 degrees per frame.
			distance = Mathf.Max(1, targetDist);
			direction = Mathf.MoveTowardsAngle(direction, angle, Time.deltaTime * 180);
			isFirstWaypoint = false;
			yield return null;
		}
		
		// Restores the audio source for other uses; volume 1 and pitch 1 are the values set here.
		audio.Stop();
		audio.pitch = 1f;
		audio.volume = 1f;		
		
		// Yielding on this makes a caller of MoveTo resume only after the animator has left the
		// walk state.
		yield return WaitForAnimationEnd(walkState);
		
		print (target.transform.position - animator.bodyPosition);
	}
	
	/// <summary>
	/// Like MoveToCoroutine, but ends at the point on one of target's connection segments closest
	/// to position. The matching neighbour is added as the last waypoint, and the final stop is
	/// measured to the projected point.
	/// </summary>
	IEnumerator MoveToExCoroutine(CSWaypoint target, Vector3 position) {
		CSWaypointNavigator navigator = target.waypointNavigator;
		CSWaypoint start = navigator.FindClosestWaypoint(transform.position);
		var path = navigator.FindBestPath(start, target);
		if(path == null) {
			print("Path not found");
			yield break;
		}
		
		// find closest connection of waypoint to determine projection point
		CSWaypoint bestMatch = null;
		float bestDistance = 10000;
		Vector2 bestProjectedPosition = new Vector2(position.x, position.z);
		// Only segments whose foot point falls within the segment (fp from 0 to 1) are kept, and
		// the one with the smallest perpendicular distance wins. A start value of 10000 means a
		// segment further away than that is never chosen.
		for(int i = 0; i < target.connections.Length; i++) {
			Vector2 pp;
			float fp = CSWaypointNavigator.ClosestPointOnLine(
				CSWaypointNavigator.ToVec2Proj(target.transform.position), 
				CSWaypointNavigator.ToVec2Proj(target.connections[i].transform.position), 
				CSWaypointNavigator.ToVec2Proj(position), 
				out pp);
			
			// point is not on line
			if(fp < 0 || fp > 1)
				continue;
			
			Vector2 delta = pp - CSWaypointNavigator.ToVec2Proj(position);
			float distanceToLine = delta.magnitude;
			if(distanceToLine < bestDistance) {
				bestDistance = distanceToLine;
				bestMatch = target.connections[i];
				bestProjectedPosition = pp;
			}
		}
		
		// no valid match was found, the position is directly to a waypoint,
		// continue to it
		if(bestMatch == null) {
			// With no segment matched, the walk ends at the last path waypoint itself.
			// bestProjectedPosition keeps world x and z in its x and y.
			bestProjectedPosition = CSWaypointNavigator.ToVec2Proj(path[path.Count-1].transform.position);
		}
		// add the new element, if not in the path already
		else {
			// Retargeting makes the arrival test fire on the added neighbour. If that neighbour is
			// already on the path, target is left unchanged.
			if(!path.Contains(bestMatch)) {
				path.Add(bestMatch);
				target = bestMatch;
			}
		}
		
		// projection of the first part of the path onto the path
		// determines whether the person needs to move onto the first part
		if(path.Count >= 2) {
			Vector2 pp;
			float fp = CSWaypointNavigator.ClosestPointOnLine(
				CSWaypointNavigator.ToVec2Proj(path[0].transform.position), 
				CSWaypointNavigator.ToVec2Proj(path[1].transform.position), 
				CSWaypointNavigator.ToVec2Proj(transform.position), 
				out pp);

			print(fp);
			
			// With more than two waypoints, path[0] is dropped as in MoveTo. With exactly two, it
			// is dropped only when the dot product is zero or less. That happens when path[0] and
			// the end point lie on opposite sides of the character, which means it is already past
			// path[0].
			if(fp > 0 && fp < 1) {
				// check if we are not passing the path
				if(path.Count > 2)
					path.RemoveAt(0);
				else
				{
					// check for the cross product of the initial vector with
					// the target, if it's negative, person is already ahead,
					// and should not move to reach the desired waypoint.
					Vector2 sourceTarget = CSWaypointNavigator.ToVec2Proj(path[0].transform.position - transform.position);
					Vector2 sourceTargetProjected = bestProjectedPosition - CSWaypointNavigator.ToVec2Proj(transform.position);
				
					if(Vector2.Dot(sourceTarget, sourceTargetProjected) <= 0)
						path.RemoveAt(0);
				}
					
			}
		}
		
		AudioClip clip = Resources.Load("FootstepsMale") as AudioClip;
		audio.loop = true;
		
		audio.clip = clip;
		audio.volume = 0.3f;
		audio.pitch = 1.13333333f * animationSpeed;
		audio.Play();
		
		int currentTargetId = 0;
		bool isFirstWaypoint = true;

		direction = 0;
		
		
		while(currentTargetId < path.Count) {
			CSWaypoint cw = path[currentTargetId];
			
			Vector2 targetDelta = new Vector2(cw.transform.position.x - transform.position.x,
			                                  cw.transform.position.z - transform.position.z);
			
			float targetDist = targetDelta.magnitude;
			
			// if it's last one, its distance is towards the last position
			if(currentTargetId == path.Count -1)
			{
				// The last waypoint's distance is measured to the projected end point, but
				// steering below still aims at the waypoint's own position.
				float tdx = bestProjectedPosition.x - transform.position.x;
				float tdz = bestProjectedPosition.y - transform.position.z;
				targetDist = Mathf.Sqrt(tdx*tdx+tdz*tdz);
			}
			
			if(moveToInterupt == InteruptStage.Interupt)
			{
				if(targetDist < 0.4f) {
					distance = direction = 0;
					break;
				}
			}
			else {
				//reached the current waypoint, if it was not the last, go to next
				if(cw != target && targetDist < cw.size) {
					currentTargetId++;
					isFirstWaypoint = false;
					continue;
				}
				//if it was the last, we are done
				if(cw == target && targetDist < 0.4f) {
					distance = direction = 0;
					break;
				}
			}
			
			
			Vector3 currentDirection = transform.forward;
			Vector3 targetDirection = cw.transform.position - transform.position;
			
			
			targetDirection.y = 0; currentDirection.y = 0;
			
			float angle = Vector3.Angle(targetDirection.normalized, currentDirection.normalized);
			
			float maxAngle = 60 < cw.maxAngle ? 60 : cw.maxAngle;
			
			// see if the current angle is more than allowed, if so, stop and rotate
			if(angle > maxAngle || (isFirstWaypoint && angle > 15) || (!isFirstWaypoint && currentTargetId > 0 && angle > path[currentTargetId-1].maxAngle)) {
				while(true) {
					// animate in idle, just rotate
					currentDirection = transform.forward;
					targetDirection = cw.transform.position - transform.position;
					targetDirection.y = 0; currentDirection.y = 0;
					angle = Vector3.Angle(targetDirection.normalized, currentDirection.normalized);

					float currentRotate = Time.deltaTime * 180 * 8;

					// compute angle sign (which side of rotation we are on?)
					if(((targetDirection.x * currentDirection.z) - (targetDirection.z * currentDirection.x)) < 0) {
						angle = -angle;
					}

					if(Mathf.Abs(angle) < currentRotate) {
						transform.Rotate(0, angle, 0, Space.World);
						break;
					}

					transform.Rotate(0, Mathf.Sign(angle) * currentRotate, 0, Space.World);
					yield return null;
				}
			}
			
			// compute angle sign (which side of rotation we are on?)
			if(((targetDirection.x * currentDirection.z) - (targetDirection.z * currentDirection.x)) < 0)
				angle = -angle;
			
			distance = Mathf.Max(1,targetDist);
			direction = Mathf.MoveTowardsAngle(direction, angle, Time.deltaTime * 180);
			isFirstWaypoint = false;
			yield return null;
		}
		
		audio.Stop();
		audio.pitch = 1f;
		
		yield return WaitForAnimationEnd(walkState);
		
		print (target.transform.position - animator.bodyPosition);
	}
	
	/// <summary>
	/// Loops: waits for idle, measures the signed angle to target plus offset, and stops once that
	/// is within 15 degrees. Otherwise it writes the angle into direction, sets IdleRotation until
	/// idle is left, then waits for the rotate state to finish before measuring again. Example: a
	/// target 40 degrees to the left with offset 0 starts a -40 rotation.
	/// </summary>
	IEnumerator RotateTowardsCoroutine(Vector3 target, float offset) {
		while(true) {
			while(animator.GetCurrentAnimatorStateInfo(0).nameHash != idleState) {
				yield return null;
			}
			
			Vector3 currentDirection = transform.forward;
			Vector3 targetDirection = target - transform.position;
			
			targetDirection.y = 0; currentDirection.y = 0;
			
			float angle = Vector3.Angle(targetDirection.normalized, currentDirection.normalized);
			
			if(((targetDirection.x * currentDirection.z) - (targetDirection.z * currentDirection.x)) < 0) {
				angle = -angle;
			}
			
			angle += offset;
			
			// The offset is added before this test, so offset shifts the heading where turning
			// stops.
			if(Mathf.Abs(angle) < 15) {
				print("Angle remaining: " + angle);
				yield break;
			}
			
			print("Rotate for: " + angle.ToString());
			direction = angle;
			animator.SetBool("IdleRotation", true);
			
			// The bool stays set until the animator actually leaves idle, so the request is not
			// missed; clearing it afterwards means one rotation per pass.
			while(animator.GetCurrentAnimatorStateInfo(0).nameHash == idleState) {
				yield return null;
			}
			
			animator.SetBool("IdleRotation", false);
			
			while(animator.GetCurrentAnimatorStateInfo(0).nameHash == idleRotateState) {
				yield return null;
			}
		}
	}
	
	public Coroutine RotateTowards(GameObject target, float offset = 0) {
		return StartCoroutine(RotateTowardsCoroutine(target.transform.position, offset));
	}
	
	public Coroutine RotateTowards(Vector3 target, float offset = 0) {
		return StartCoroutine(RotateTowardsCoroutine(target, offset));
	}
	
	public Coroutine RotateTowardsWithMatching(Vector3 target, Vector3 matchPosition, float offset = 0) {
		return StartCoroutine(RotateTowardsCoroutineWithMatching(target, matchPosition, offset));
	}
	
	/// <summary>
	/// Same loop as RotateTowardsCoroutine, but the stop test uses the unsigned angle before
	/// offset, so offset changes only how far each rotation asks to turn. Each rotation also drags
	/// the body toward matchPosition.
	/// </summary>
	IEnumerator RotateTowardsCoroutineWithMatching(Vector3 target, Vector3 matchPosition, float offset) {
		while(true) {
			while(animator.GetCurrentAnimatorStateInfo(0).nameHash != idleState) {
				yield return null;
			}
			
			Vector3 currentDirection = transform.forward;
			Vector3 targetDirection = target - transform.position;
			
			targetDirection.y = 0; currentDirection.y = 0;
			
			float angle = Vector3.Angle(targetDirection.normalized, currentDirection.normalized);
			
			if(angle < 15) {
				print("Angle remaining: " + angle);
				yield break;
			}
			
			if(((targetDirection.x * currentDirection.z) - (targetDirection.z * currentDirection.x)) < 0) {
				angle = -angle;
			}
			
			angle += offset;
			
			print("Rotate for: " + angle.ToString());
			direction = angle;
			animator.SetBool("IdleRotation", true);
			print("MATCHONG");
			// Matches body x and z only (weight mask 1,0,1, rotation weight 0), starting at
			// normalized time 0.1 of the current state.
			animator.MatchTarget(matchPosition, Quaternion.identity, AvatarTarget.Body, new MatchTargetWeightMask(new Vector3(1,0,1), 0), 0.1f);
			
			while(animator.GetCurrentAnimatorStateInfo(0).nameHash == idleState) {
				yield return null;
			}
			
			animator.SetBool("IdleRotation", false);
			
			while(animator.GetCurrentAnimatorStateInfo(0).nameHash == idleRotateState) {
				yield return null;
			}
			
			print("INTERUPTIN");
			// Stops matching with completeMatch false, so any distance still left is not applied
			// at once.
			animator.InterruptMatchTarget(false);
			
			yield return null;
		}
	}
	
	
	#endregion
	#region Custom uninamated scripts and hacks
	
	/// <summary>
	/// Talk, like Update, is skipped when the animator has no avatar.
	/// </summary>
	public void StartTalk() {
		if(animator.avatar != null)
			animator.SetBool("Talk", true);
	}
	
	public void EndTalk() {
		if(animator.avatar != null)
			animator.SetBool("Talk", false);
	}
	
	public Coroutine PickUp(GameObject which, Vector3 offset) {
		return StartCoroutine(PickUpCoroutine(which, offset));
	}
	
	public Coroutine PickUp(GameObject which) {
		return PickUp(which, Vector3.zero);
	}
	
	/// <summary>
	/// Fades the IK weight linearly from 1 to 0. Example: time 0.4 at speed 1 gives 0.5 after 0.2
	/// s, then a hard 0 at the end.
	/// </summary>
	IEnumerator ReleaseHandIK(float time) {
		float t = 0;
		while(t < time) {			
			handIKWeight = 1.0f-(t/time);
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}
		handIKWeight = 0;
		yield return null;
	}

	/// <summary>
	/// Plays the reach animation and moves the hand to the object by IK, then lets go. Unlike
	/// GrabCoroutine, it does not attach the object.
	/// </summary>
	IEnumerator PickUpCoroutine(GameObject which, Vector3 offset) {
		print ("Picking up");
		
		animator.SetBool("PickUp", true);
		
		// compute depth
		Vector3 whichPos = which.transform.position + offset;
		Vector3 thisPos = transform.position;
		// Levelling y makes depth the horizontal distance only. Example: an object 0.5 m ahead and
		// 0.8 m up gives depth 0.5 and PickUpHeight 80, the height times 100.
		thisPos.y = whichPos.y;
		float depth =  Vector3.Distance(thisPos,whichPos);
			
		animator.SetFloat("PickUpHeight", whichPos.y*100);
		animator.SetFloat("PickUpDepth", depth);
		
		while(animator.GetCurrentAnimatorStateInfo(0).nameHash == idleState) {
			yield return null;
		}
		
		animator.SetBool("PickUp", false);
		
		
		handIKTarget = whichPos;
		handIKWeight = 0;
		
		float t = 0;
		const float pickTime = 0.9f;
		while(t < pickTime) {			
			t += Time.deltaTime * animationSpeed;
			handIKWeight = t/pickTime;
			yield return null;
		}
		
		// Started without a yield, so the returned Coroutine finishes while the hand is still
		// fading out.
		StartCoroutine(ReleaseHandIK(0.4f));
	}
	
	public Coroutine Grab(GameObject which, Vector3 offset) {
		return StartCoroutine(GrabCoroutine(which, offset));
	}
	
	public Coroutine Grab(GameObject which) {
		return Grab(which, Vector3.zero);
	}
	
	/// <summary>
	/// Blends the hand target from the pick point to the anchor over time, then hands tracking over
	/// to Update by setting animateGrab.
	/// </summary>
	IEnumerator TransitionFromPickToGrab(Vector3 position, float time) {
		float t = 0;
		while(t < time) {
			float k = t/time;
			handIKTarget = (1-k)*position + k*grabAnchor.transform.position;			
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}
		animateGrab = true;
		grabTime = 0;
		yield return null;
	}
	
	IEnumerator TransitionFromHandIKToDefault(float time) {
		float t = 0;
		while(t < time) {			
			handIKWeight = 1.0f - t/time;
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}
		handIKWeight = 0;
		yield return null;
	}
	
	/// <summary>
	/// Same reach as PickUpCoroutine, but the IK weight stays at 1 and the object is attached to
	/// the hand, after which the hand moves to grabAnchor.
	/// </summary>
	IEnumerator GrabCoroutine(GameObject which, Vector3 offset) {
		print ("Grabbing:"+which.name);
		
		animator.SetBool("PickUp", true);
		
		Vector3 whichPos = which.transform.position + offset;
		Vector3 thisPos = transform.position;
		thisPos.y = whichPos.y;
		float depth =  Vector3.Distance(thisPos,whichPos);
		
		print("Depth:" + depth.ToString());
			
		animator.SetFloat("PickUpHeight", whichPos.y*100);
		animator.SetFloat("PickUpDepth", depth);
		
		while(animator.GetCurrentAnimatorStateInfo(0).nameHash == idleState) {
			yield return null;
		}
		
		animator.SetBool("PickUp", false);
		
		
		handIKTarget = whichPos;
		handIKWeight = 0;
		
		float t = 0;
		const float pickTime = 0.9f;
		while(t < pickTime) {			
			t += Time.deltaTime * animationSpeed;
			handIKWeight = t/pickTime;
			yield return null;
		}
		
		grabbedObject = which;
		// The hand reached object position plus offset, so the object's pivot sits at hand minus
		// offset. Negating offset keeps the object where it was when grabbed.
		grabbedObjectOffset = -offset;
		// Taken now so LateUpdate measures later body turns from this heading.
		frontVectorStartGrab = transform.forward;
		
		yield return StartCoroutine(TransitionFromPickToGrab(whichPos, 0.2f));
	}
	
	public Coroutine Place(Vector3 position, GameObject which = null, bool keepInHand = false) {
		return StartCoroutine(PlaceCoroutine(position, which, keepInHand));
	}
	
	/// <summary>
	/// Reaches to position. With keepInHand, the object goes back to the anchor; without it, the
	/// object is set at position and released.
	/// </summary>
	IEnumerator PlaceCoroutine(Vector3 position, GameObject which, bool keepInHand) {
		print ("Placing up");
		
		animator.SetBool("PickUp", true);
		
		Vector3 whichPos = position;
		Vector3 thisPos = transform.position;
		thisPos.y = whichPos.y;
		float depth =  Vector3.Distance(thisPos, whichPos);
			
		animator.SetFloat("PickUpHeight", whichPos.y*100);
		animator.SetFloat("PickUpDepth", depth);
		
		while(animator.GetCurrentAnimatorStateInfo(0).nameHash == idleState) {
			yield return null;
		}
		
		// Clearing animateGrab stops Update from pulling the hand target back to the anchor during
		// the place motion.
		animateGrab = false;
		animator.SetBool("PickUp", false);
		
		float t = 0;
		while(t < 0.8f) {			
			float k = t/0.8f;
			// With which given, the target is fixed at position and the weight ramps 0→1. Without
			// it, the weight stays as it is and the target slides from the anchor to position.
			if(which != null) {
				handIKWeight = k;
				handIKTarget = position;
			} else
				handIKTarget = (1-k)*grabAnchor.transform.position + k*position;

			t += Time.deltaTime * animationSpeed;
			yield return null;
		}
		
		// keepInHand leaves grabbedObject attached; otherwise the object snaps exactly to position
		// and the IK fades out over 0.2.
		if(keepInHand) {
			StartCoroutine(TransitionFromPickToGrab(position, 0.2f));
		} else {
			grabbedObject.transform.position = position;
			
			grabbedObject = null;
			StartCoroutine(TransitionFromHandIKToDefault(0.2f));
		}
		
		yield return null;
	}
	
	public Coroutine DrinkFromGlass(GameObject glass, Action onDrink, Vector3 offset) {
		return StartCoroutine(DrinkFromGlassCoroutine(glass, onDrink, offset));;
	}
	
	/// <summary>
	/// Grabs, waits, plays "Drink" at a slower speed, calls onDrink, tilts the glass and tilts it
	/// back, restores speed and hand IK, then places the glass where it started.
	/// </summary>
	IEnumerator DrinkFromGlassCoroutine(GameObject which, Action onDrink, Vector3 offset) {
		print ("Grabbing:"+which.name);

		Vector3 savedPosition = which.transform.position;

		yield return Grab(which, offset);

		float t = 0;
		while(t < 2.5f) {
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		animator.SetBool("Drink", true);

		float prevAnimSpeed = animationSpeed;
		// Example: speed 1 becomes 0.4, so every scaled timer after this runs 2.5 times longer
		// until the speed is restored; the 0.2 phase takes 0.5 s.
		SetAnimationSpeed(prevAnimSpeed / 2.5f);

		t = 0;
		while(t < 0.2f) {
			// The weight falls from 1 to 0.5 over the first 0.1 of scaled time, then drops to 0.
			// Example: t 0.05 gives 0.75.
			handIKWeight = t > 0.1f ? 0 : 1.0f - t/0.2f;
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		animator.SetBool("Drink", false);

		t = 0;
		while(t < 0.3f) {
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		// onDrink runs while the drink animation is under way, after a 0.3 scaled wait.
		onDrink();

		t = 0;
		while(t < 0.15f) {
			// The rotation step uses raw deltaTime while t advances with scaled time. At speed 0.4
			// the phase lasts 0.375 s, so the total tilt is about 40 * 0.375 / 0.15 = 100 degrees.
			// The offset is rewritten every frame from that frame's step.
			float dx = Time.deltaTime / 0.15f;
			float angle = 40*Time.deltaTime/0.15f;
			grabbedObjectOffset = new Vector3(-0.03f, angle/90, 0.07f);
			grabbedObject.transform.Rotate(-1*angle, -0.5f*angle, 0);
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		t = 0;
		while(t < 1f) {
			// Counter-rotation runs only while scaled t is between 0.75 and 0.95.
			if(t > 0.75f && t < 0.95f) {
				float dx = Time.deltaTime / 0.2f;
				float angle = 40*dx;
				grabbedObject.transform.Rotate(angle, 0.5f*angle, 0);
			}

			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		// The speed is put back before the hand returns, so the following timers run at the
		// caller's speed again.
		SetAnimationSpeed(prevAnimSpeed);
		
		t = 0;
		while(t < 1f) {
			// The weight ramps to 1 so the hand rejoins the anchor that animateGrab makes it
			// follow.
			handIKWeight = t/1f;
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		animateGrab = true;

		// Waits until the drink state is left, then pauses 0.5 before placing the glass back at
		// its first position.
		yield return WaitForAnimationEnd(drinkState);

		t = 0;
		while(t < 0.5f) {
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		yield return Place(savedPosition, which);

		yield return null;
	}
	
	public Coroutine DrinkFromGlass2(GameObject glass, Action onDrink, Vector3 offset) {
		return StartCoroutine(DrinkFromGlassCoroutine2(glass, onDrink, offset));;
	}
	
	/// <summary>
	/// Same timeline as DrinkFromGlassCoroutine, but the tilt is only about the local x axis and
	/// grabbedObjectOffset is left unchanged.
	/// </summary>
	IEnumerator DrinkFromGlassCoroutine2(GameObject which, Action onDrink, Vector3 offset) {
		print ("Grabbing:"+which.name);

		Vector3 savedPosition = which.transform.position;

		yield return Grab(which, offset);

		float t = 0;
		while(t < 2.5f) {
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		animator.SetBool("Drink", true);

		float prevAnimSpeed = animationSpeed;
		SetAnimationSpeed(prevAnimSpeed / 2.5f);



		t = 0;
		while(t < 0.2f) {
			handIKWeight = t > 0.1f ? 0 : 1.0f - t/0.2f;
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		animator.SetBool("Drink", false);

		t = 0;
		while(t < 0.3f) {
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		onDrink();

		t = 0;
		while(t < 0.15f) {
			float angle = 40*Time.deltaTime/0.15f;
			// About 40 * deltaTime / 0.15 degrees per frame about local x; the later window turns
			// it back the other way.
			grabbedObject.transform.Rotate(1*angle, 0 * angle, 0);
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		t = 0;
		while(t < 1f) {
			if(t > 0.75f && t < 0.95f) {
				grabbedObject.transform.Rotate(-40 * Time.deltaTime / 0.2f, 0, 0);
			}

			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		SetAnimationSpeed(prevAnimSpeed);
		
		t = 0;
		while(t < 1f) {
			handIKWeight = t/1f;
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		animateGrab = true;

		yield return WaitForAnimationEnd(drinkState);

		t = 0;
		while(t < 0.5f) {
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		yield return Place(savedPosition, which);

		yield return null;
	}

	public Coroutine Pour(GameObject fromObj, GameObject toObj, Action onPour, Vector3 offset) {
		return StartCoroutine(PourCoroutine(fromObj, toObj, onPour, offset));
	}
	
	/// <summary>
	/// Same timeline as drinking, driven by the "Pour" bool, with the held object turned about its
	/// local y axis. Its end-of-animation wait uses drinkState.
	/// </summary>
	public IEnumerator PourCoroutine(GameObject fromObj, GameObject toObj, Action onPour, Vector3 offset) {

		print ("Pouring:" + fromObj.name);

		Vector3 savedPosition = fromObj.transform.position;

		yield return Grab(fromObj, offset);
		float t = 0;

		while(t < 2.5f) {
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		animator.SetBool("Pour", true);

		float prevAnimSpeed = animationSpeed;
		SetAnimationSpeed(prevAnimSpeed / 2.5f);

		t = 0;
		while(t < 0.2f) {
			// Falls from 1 at t 0 to 0 at t 0.1, then holds 0 until the phase ends at 0.2.
			handIKWeight = t > 0.1f ? 0 : 1.0f - t/0.1f;
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		animator.SetBool("Pour", false);

		t = 0;
		while(t < 0.3f) {
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		onPour();

		t = 0;
		while(t < 0.15f) {
			float angle = 40*Time.deltaTime/0.15f;
			grabbedObject.transform.Rotate(0, -1*angle, 0 * angle);
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		t = 0;
		while(t < 1f) {
			if(t > 0.75f && t < 0.95f) {
				grabbedObject.transform.Rotate(0, 40 * Time.deltaTime / 0.2f, 0);
			}

			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		SetAnimationSpeed(prevAnimSpeed);
		
		t = 0;
		while(t < 1f) {
			// Unlike the drink routines, the weight is set straight to 1 for the whole scaled
			// second, not ramped.
			handIKWeight = 1;
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		animateGrab = true;

		yield return WaitForAnimationEnd(drinkState);

		t = 0;
		while(t < 0.5f) {
			t += Time.deltaTime * animationSpeed;
			yield return null;
		}

		yield return Place(savedPosition, fromObj);

		yield return null;
	}
	
	public void BeginCrouch() {
		animator.SetBool("Crouch", true);
	}
	
	public void EndCrouch() {
		animator.SetBool("Crouch", false);
	}
	
	
	public Coroutine SpecialSpeech(int id) {
		return StartCoroutine(SpecialSpeechCoroutine(id));
	}
	
	/// <summary>
	/// The bool stays set until layer 0 starts transitioning into the speech state, so the animator
	/// sees the request exactly once; the coroutine then waits for that state to end.
	/// </summary>
	IEnumerator SpecialSpeechCoroutine(int id) {
		animator.SetBool("SpecialSpeech", true);
		int speechId = Animator.StringToHash("Base Layer.Special Speech");
		
		yield return WaitForAnimationStart(speechId);
		animator.SetBool("SpecialSpeech", false);
		
		yield return WaitForAnimationEnd(speechId);
	}
	
	public Coroutine StartEarsdropping() {
		return StartCoroutine(StartEarsdroppingCoroutine());
	}
	
	/// <summary>
	/// Sets Earsdrop. If holding an object, over one unscaled second it fades the IK to 0, turns
	/// the object -90 degrees about x and raises its offset by about 0.1. EndEarsdroppingCoroutine
	/// reverses this.
	/// </summary>
	IEnumerator StartEarsdroppingCoroutine() {
		animator.SetBool("Earsdrop", true);
		if(grabbedObject != null) {	
			float t = 0;
			while(t < 1.0f) {
				handIKWeight = 1.0f - t;
				grabbedObject.transform.Rotate(-90 * Time.deltaTime, 0,0);
				grabbedObjectOffset.y += 0.1f * Time.deltaTime;
				t += Time.deltaTime;
				yield return null;
			}
			handIKWeight = 0;
			yield return null;
		}
	}
	
	public Coroutine EndEarsdropping() {
		return StartCoroutine(EndEarsdroppingCoroutine());
	}
	
	/// <summary>
	/// Over 0.5 s the IK returns to 1, the object turns 90 * 2 * 0.5 = 90 degrees back, and the
	/// offset drops 0.2 * 0.5 = 0.1, undoing StartEarsdroppingCoroutine.
	/// </summary>
	IEnumerator EndEarsdroppingCoroutine() {
		animator.SetBool("Earsdrop", false);
		if(grabbedObject != null) {
			float t = 0;
			while(t < 0.5f) {
				handIKWeight = t / 0.5f;
				t += Time.deltaTime;
				grabbedObject.transform.Rotate(90 * Time.deltaTime * 2, 0,0);
				grabbedObjectOffset.y -= 0.2f*Time.deltaTime;
				yield return null;
			}
			handIKWeight = 1;
			yield return null;
		}
	}
	
	
	public Coroutine Attack() {
		return StartCoroutine(AttackCoroutine());
	}
	
	/// <summary>
	/// Swings the held object 20 degrees about y over 0.2 s of unscaled time, then back; it needs
	/// grabbedObject to be set.
	/// </summary>
	IEnumerator AttackCoroutine() {
		float t = 0;
		while(t < 0.2f) {
			grabbedObject.transform.Rotate(0, -Time.deltaTime * 20 / 0.2f, 0);
			
			t += Time.deltaTime;
			yield return null;
		}
		t = 0;
		while(t < 0.2f) {
			grabbedObject.transform.Rotate(0, Time.deltaTime * 20 / 0.2f, 0);
			t += Time.deltaTime;
			yield return null;
		}
	}
	
	public void StartClimb(float speed) {
		animator.SetBool("Climbing", true);
	}
	
	public void EndClimb() {
		animator.SetBool("Climbing", false);
	}
	
	public void StartSit() {
		animator.SetBool("Sit", true);
	}
	
	/// <summary>
	/// Once SitDown starts, the body is matched to bodyTarget on all three position axes, rotation
	/// weight 0, from normalized time 0.4 to 1 of that state.
	/// </summary>
	public void StartSit(Vector3 bodyTarget) {
		animator.SetBool("Sit", true);
		DoWhenAnimationStart("Base Layer.SitDown", delegate {
			animator.MatchTarget(bodyTarget, Quaternion.identity, AvatarTarget.Body, new MatchTargetWeightMask(new Vector3(1,1,1), 0), 0.4f, 1);
		});
	}
	
	public void EndSit() {
		animator.SetBool("Sit", false);
	}
	
	
	public Coroutine ExamineGrab(GameObject gameObject) {
		return null;
	}
	
	public Coroutine ExaminePlaceInPocket() {
		return null;
	}
	
	public Coroutine ExaminePlace(Vector3 position) {
		return null;
	}
	
	public Coroutine Slap() {
		return null;
	}
	
	public void Faint() {
		animator.SetBool("Faint", true);
	}
	
	/// <summary>
	/// Sets the bool until a transition into the state is seen, clears it so the motion plays once,
	/// then waits for the state to end.
	/// </summary>
	IEnumerator FacerollCoroutine() {
		animator.SetBool("Faceroll", true);
		yield return WaitForAnimationStart("Base Layer.Faceroll");

		animator.SetBool("Faceroll", false);
		yield return WaitForAnimationEnd("Base Layer.Faceroll");
	}
	
	public Coroutine Faceroll() {
		return StartCoroutine(FacerollCoroutine());
	}
	
	#endregion
}
