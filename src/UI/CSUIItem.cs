/*
 * Animates a button on selection and deselection by tinting its Background child and moving and
 * scaling it between a rest pose and an enlarged, shifted pose. Init records the rest pose, so it
 * must run after the button is placed and before any selection call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSUIItem : MonoBehaviour {
	
	private Vector3 lPosition, lScale;
	public Vector3 scale = new Vector3(1.2f, 1.2f, 1.2f);
	public Vector3 displace = new Vector3(1f, 3f, 0f);
	
	public float inTime = 0.2f;
	public float outTime = 0.2f;

	private GameObject tweenTarget;
	
	public void Init() {
		lPosition = transform.localPosition;
		lScale = transform.localScale;
		tweenTarget = transform.FindChild("Background").gameObject;
	}
	
	public void OnItemSelected() {
		// Stopping running coroutines lets a new click cancel an unfinished animation, though the
		// new one starts from its own fixed pose.
		StopAllCoroutines();
		StartCoroutine(OnItemSelectedAnimation());
	}
	
	public void OnItemDeselected() {
		StopAllCoroutines();
		StartCoroutine(OnItemDeselectedAnimation());
	}
	
	private IEnumerator OnItemSelectedAnimation() {
		TweenColor.Begin(tweenTarget, 0.1f, new Color(51f/255f, 127f/255f, 1f, 1f));
		float t = 0;
		while(t < inTime) {
			Vector3 selectedScale = lScale;
			// With default settings, a rest scale of 1 grows to 1.2 and the button shifts by (1,
			// 3, 0).
			selectedScale.Scale(scale);
			transform.localScale = Vector3.Lerp(lScale, selectedScale, t / inTime);
			transform.localPosition = Vector3.Lerp(lPosition, lPosition + displace, t / inTime);
			t += Time.deltaTime;
			yield return null;
		}
		// The loop ends before t/inTime reaches 1, so the final pose is set exactly here.
		transform.localScale = Vector3.Scale(lScale, scale);
		transform.localPosition = lPosition + displace;
	}
	
	private IEnumerator OnItemDeselectedAnimation() {
		TweenColor.Begin(tweenTarget, 0.1f, new Color(1f, 1f, 1f, 1f));
		float t = 0;
		while(t < outTime) {
			Vector3 selectedScale = lScale;
			selectedScale.Scale(scale);
			transform.localScale = Vector3.Lerp(selectedScale, lScale, t / outTime);
			transform.localPosition = Vector3.Lerp(displace + lPosition, lPosition, t / outTime);
			t += Time.deltaTime;
			yield return null;
		}
		transform.localScale = lScale;
		transform.localPosition = lPosition;
	}
}
