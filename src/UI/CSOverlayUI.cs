/*
 * Shows subtitle text and fades the overlay in and out. Play fetches a conversation's subtitle
 * lines from the scene's conversation UI and shows each in turn on the label. The transitions
 * drive label and background alpha and are started through Coroutiner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSOverlayUI : MonoBehaviour {
	
	public UILabel label;
	public UITiledSprite background;
	
	public void SetText(string text) {
		label.text = text;
	}
	
	/// <summary>
	/// Activates first because a coroutine cannot start on an inactive MonoBehaviour.
	/// </summary>
	public Coroutine Play(string conversation) {
		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		
		return StartCoroutine(PlayCoroutine(conversation));
	}
	
	IEnumerator PlayCoroutine(string conversation) {
		CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
		List<string> subtitles = scene.conversationUI.GetSubtitles(conversation);
		// Wide screens wrap at two thirds of the width, for example 1280 of 1920; others wrap at
		// width minus 200, for example 824 of 1024.
		if(Screen.width > 1024) {
			label.lineWidth = Screen.width * 2 / 3;
		} else {
			label.lineWidth = Screen.width - 200;
		}
		for(int i = 0; i < subtitles.Count; i++) {
			// Each line shows for half a second plus one second per 12 characters; for example, 30
			// characters give 3 s.
			float time = 0.5f + subtitles[i].Length / 12f;
			float t = 0f;
			label.text = subtitles[i];
			while(t < time) {
				t += Time.deltaTime;
				yield return null;
			}
		}
		label.text = string.Empty;
		yield return null;
	}
	
	public Coroutine TransitionIn(float time) {
		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		return Coroutiner.StartCoroutine(TransitionInCoroutine(time));
	}
	
	public IEnumerator TransitionInCoroutine(float time) {
		float t = 0;
		label.alpha = 0f;
		background.alpha = 0f;
		
		while(t < time) {
			yield return null;
			t += Time.deltaTime;
			float progress = Mathf.Clamp01(t / time);
			// Squared progress fades in slowly at first, then faster.
			float alpha = progress * progress;
			label.alpha = alpha;
			background.alpha = alpha;
		}
		
		yield return null;
	}
	
	public Coroutine TransitionOut(float time) {
		return Coroutiner.StartCoroutine(TransitionOutCoroutine(time));
	}
	
	private IEnumerator TransitionOutCoroutine(float time) {
		float t = 0;
		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		label.alpha = 1f;
		background.alpha = 1f;
		
		while(t < time) {
			yield return null;
			t += Time.deltaTime;
			float progress = Mathf.Clamp01(t / time);
			// One minus the square root fades out fast; a quarter of the way through, alpha is
			// already 0.5, and the object is deactivated at the end.
			float alpha = 1f - Mathf.Sqrt(progress);
			label.alpha = alpha;
			background.alpha = alpha;
		}
		
		gameObject.SetActive(false);
		yield return null;
	}
}
