/*
 * Menu music player that survives scene loads. On start it fades out and destroys every ambient
 * sound object, keeps a single SoundControl alive, and sets its volume from the saved music
 * option.
 */
using UnityEngine;
using System.Collections;

namespace MainMenu {
		public class SoundControl : MonoBehaviour {
				void Start() {
						foreach (CSAmbientSoundControl sc in FindObjectsOfType(typeof(CSAmbientSoundControl))) {
								StartCoroutine(FadeOutAndDestroy(sc));
						}

						Object[] controls = FindObjectsOfType(typeof(SoundControl));
						// The count includes this instance, so more than one means another already
						// exists and this one removes its own game object.
						if (controls.Length > 1) {
								DestroyObject(gameObject);
								return;
						}
						DontDestroyOnLoad(gameObject);

						CSOptions options = new CSOptions();
						audio.volume = options.musicVolume;
				}

				IEnumerator FadeOutAndDestroy(CSAmbientSoundControl sc) {
						yield return StartCoroutine(sc.FadeOut());
						DestroyObject(sc.gameObject);
				}
		}
}
