/*
 * Runs the credits. Start fades out and destroys each CSAmbientSoundControl found and sets this
 * object's audio volume from CSOptions. It then scrolls the panel up from one screen height below
 * at 20 units a second for 90 seconds, and then loads Main Menu. Update lets any key skip to Main
 * Menu once 10 seconds have passed.
 */
using System.Collections;
using UnityEngine;

namespace Credits
{
	public class ScrollBehaviour : MonoBehaviour
	{
		public UIPanel panel;

		private float t;

		private IEnumerator Start()
		{
			foreach (CSAmbientSoundControl sc in FindObjectsOfType(typeof(CSAmbientSoundControl))) {
				StartCoroutine(FadeOutAndDestroy(sc));
			}
			
			CSOptions ops = new CSOptions();
			audio.volume = ops.musicVolume;
			while (t < 90)
			{
				panel.transform.localPosition = new Vector3(0, -Screen.height + t * 20, 0);
				t += Time.deltaTime;
				yield return null;
			}

			CSScene scene = new CSScene();
			yield return scene.LoadNewScene("Main Menu", true);
		}

		private void Update()
		{
			if (t < 10)
			{
				return;
			}

			if (Input.anyKey)
			{
				CSScene scene = new CSScene();
				scene.LoadNewScene("Main Menu", true);
			}
		}

		private IEnumerator FadeOutAndDestroy(CSAmbientSoundControl sc)
		{
			yield return StartCoroutine(sc.FadeOut());
			Destroy(sc.gameObject);
		}
	}
}
