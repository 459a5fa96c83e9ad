/*
 * Options screen. Start copies the stored CSOptions into the widgets, and clicking back copies the
 * widget values out again, calls Sync and returns to the main menu.
 */
using UnityEngine;

namespace Options {
		public class OnBackButton : MonoBehaviour {
				public UISlider voiceVolume;
				public UISlider ambientVolume;
				public UICheckbox subtitles;
				public UICheckbox fastRotations;
				public UISlider pixelMissPenalty;
				public UICheckbox bigSelector;

				CSOptions options;

				void Start() {
						options = new CSOptions();
						voiceVolume.sliderValue = options.voiceVolume;
						ambientVolume.sliderValue = options.musicVolume;
						subtitles.isChecked = options.subtitles;
						fastRotations.isChecked = options.useFastRotations;
						// The slider runs from 0 to 1 while the stored penalty runs from 0 to 80,
						// so a stored 40 shows as 0.5 and is multiplied back by 80 on save.
						pixelMissPenalty.sliderValue = options.pixelMissPenalty / 80;
						bigSelector.isChecked = options.useBigSelectionCircle;

						UIEventListener.Get(gameObject).onClick += OnButtonDown;
				}

				void OnButtonDown(GameObject which) {
						options.voiceVolume = voiceVolume.sliderValue;
						options.musicVolume = ambientVolume.sliderValue;
						options.subtitles = subtitles.isChecked;
						options.useFastRotations = fastRotations.isChecked;
						options.pixelMissPenalty = pixelMissPenalty.sliderValue * 80;
						options.useBigSelectionCircle = bigSelector.isChecked;
						options.Sync();
						Application.LoadLevel("Main Menu");
				}
		}
}
