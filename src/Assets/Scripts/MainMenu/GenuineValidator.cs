/*
 * Waits one frame after start. Then, where Unity can check the build's integrity and the check
 * fails, it shows genuineLabel and disables the continue and load buttons.
 */
using UnityEngine;
using System.Collections;

namespace MainMenu {
		public class GenuineValidator : MonoBehaviour {
				public GameObject genuineLabel;
				public UIButton continueButton;
				public UIButton loadButton;

				IEnumerator Start() {
						yield return null;
						if (Application.genuineCheckAvailable && !Application.genuine) {
								genuineLabel.SetActive(true);
								continueButton.isEnabled = false;
								loadButton.isEnabled = false;
						}
				}
		}
}
