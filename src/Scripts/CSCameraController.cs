/*
 * Places the camera from a stack of follow settings, with the last entry always active. Start
 * seeds the stack from the inspector fields. Update turns the mouse wheel or a two-finger pinch
 * into a clamped target distance and eases the top entry's distance toward it. LateUpdate poses
 * the camera from the top entry, or blends the top two entries while a push or pop transition
 * runs. A post-render coroutine keeps drawing the scene's loading background over the frame until
 * a short countdown after the scene transition ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CSCameraController : MonoBehaviour {

	public GameObject target;
	public CSCameraWaypointNavigator waypointNavigator;

	public float minDistance = 1.5f;
	public float maxDistance = 15;
	public float distance = 3;
	public float angle = 0.5235f;
	public float yOffset = 1f;

	/// <summary>
	/// Transition direction: 0 for none, 1 while blending in a pushed entry, -1 while blending away
	/// from the top entry before removing it.
	/// </summary>
	private int inTransition = 0;
	private float transitionTime = 0;
	private float currentTransitionTime = 0;
	private float targetDistance = 0;
	private CSScene scene;
	/// <summary>
	/// Seconds the loading background stays drawn once the scene reports its transition done.
	/// </summary>
	private float sceneTransitionFromBg = 0.4f;

	/// <summary>
	/// During a transition LateUpdate reads the last two entries, so a pop needs at least two.
	/// </summary>
	private List<CSCameraFollow> followsStack = new List<CSCameraFollow>();

	public float GetTargetDistance()
	{
		return targetDistance;
	}

	void Start() {
		scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

		if (target == null) {
			target = scene.mainCharacter.gameObject;
		}

		CSCameraFollow f = new CSCameraFollow ();
		f.target = target;
		f.distance = distance;
		f.angle = angle;
		f.yOffset = yOffset;
		f.navigator = waypointNavigator;
		targetDistance = distance;
		followsStack.Add (f);
	}

	void Update() {
		float wheel = 0;

		if (Input.touchCount == 2) {
			print("Touches: " + Input.touchCount);
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];
			if (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved) {
				float horizontalPinch = (touch0.deltaPosition.x - touch1.deltaPosition.x) / 15.0f;
				// The sign is flipped by finger order so that spreading fingers gives a positive
				// wheel value, which lowers targetDistance and zooms in.
				if (touch0.position.x < touch1.position.x) horizontalPinch *= -1;
				float verticalPinch = (touch0.deltaPosition.y - touch1.deltaPosition.y) / 15.0f;
				if (touch0.position.y < touch1.position.y) verticalPinch *= -1;
				wheel = horizontalPinch + verticalPinch;
			}
		} else {
			// Scroll input is scaled by 300 and by frame time.
			wheel = 300 * Input.GetAxis ("Mouse ScrollWheel") * Time.deltaTime;
		}

		targetDistance -= wheel;
		targetDistance = Mathf.Clamp (targetDistance, minDistance, maxDistance);

		float topelem = followsStack[followsStack.Count - 1].distance;
		// Exponential easing that closes 10*deltaTime of the gap each frame, e.g. at 0.02 s a
		// distance of 3 moving toward 5 becomes 3.4.
		topelem += ((targetDistance - topelem) * 10 * Time.deltaTime);
		followsStack[followsStack.Count - 1].distance = topelem;
	}

	void LateUpdate() {
		if (followsStack.Count == 0) return;

		if (inTransition != 0) {
			currentTransitionTime += Time.deltaTime;
			float t = Mathf.Min(1, currentTransitionTime / transitionTime);
			CSCameraFollow back = followsStack[followsStack.Count - 1];
			CSCameraFollow front = followsStack[followsStack.Count - 2];

			if (inTransition < 0) {
				// Reversing t on a pop runs the blend from the top entry back toward the one below
				// it.
				t = 1 - t;
			}

			Vector3 backPos;
			Quaternion backRot;
			CalcPositionAndOrientation (back, out backPos, out backRot);

			Vector3 frontPos;
			Quaternion frontRot;
			CalcPositionAndOrientation (front, out frontPos, out frontRot);
			
			// t = 1 gives the top entry's pose and t = 0 the entry below it.
			transform.position = backPos * t + frontPos * (1-t);
			transform.rotation = Quaternion.Slerp (frontRot, backRot, t);

			if (currentTransitionTime > transitionTime) {
				// A pop removes the top entry only after the blend has fully run.
				if (inTransition < 0) followsStack.RemoveAt(followsStack.Count-1);
				inTransition = 0;
			}
		} else {
			CSCameraFollow follow = followsStack[followsStack.Count-1];

			Vector3 backPos;
			Quaternion backRot;
			CalcPositionAndOrientation (follow, out backPos, out backRot);

			transform.position = backPos;
			transform.rotation = backRot;
		}
	}

	private IEnumerator OnPostRender() {
		if (sceneTransitionFromBg < 0) yield break;

		if (scene.IsSceneTransitionDone ())
			sceneTransitionFromBg -= Time.deltaTime;

		// Waiting for the end of the frame makes the texture cover the finished image.
		yield return new WaitForEndOfFrame ();
		GL.PushMatrix ();
		GL.LoadPixelMatrix ();

		// The rectangle reaches one pixel past the screen edges.
		Graphics.DrawTexture(new Rect(-1, -1, Screen.width + 1, Screen.height + 1), scene.loadBackgroundTexture);
		GL.PopMatrix ();

	}

	public void PushTransition(CSCameraFollow follow, float transitionTime) {
		inTransition = 1;
		followsStack.Add(follow);
		this.transitionTime = transitionTime;
		currentTransitionTime = 0;
	}

	public void PopTransition(float transitionTime) {
		inTransition = -1;
		this.transitionTime = transitionTime;
		currentTransitionTime = 0;
	}

}
