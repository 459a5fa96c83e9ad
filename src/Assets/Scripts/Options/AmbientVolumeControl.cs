/*
 * Applies the music slider at once to the persistent SoundControl's audio; saving the value is
 * left to OnBackButton.
 */
using UnityEngine;

namespace Options {
		public class AmbientVolumeControl : MonoBehaviour {
				public UISlider slider;

				void Start() {
						slider.onValueChange = SliderChanged;
				}

				void SliderChanged(float newValue) {
						MainMenu.SoundControl sc = FindObjectOfType(typeof(MainMenu.SoundControl)) as MainMenu.SoundControl;
						sc.audio.volume = newValue;
				}
		}
}
