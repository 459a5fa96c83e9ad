/*
 * Slides this object in from the left when the menu opens. It starts offset past the left side,
 * waits lag seconds, then eases back to its original position.
 */
using UnityEngine;
using System.Collections;

namespace MainMenu {
		public class MainMenuEnter : MonoBehaviour {
				public Camera camera;
				public float lag = 0.5f;
				public float speed = 1.5f;

				IEnumerator Start() {
						Vector3 endPos = transform.localPosition;
						Vector3 startPos = endPos + new Vector3(-camera.pixelWidth / 2 - 370, 0, 0);
						transform.localPosition = startPos;
						yield return null;
						float t = 0;
						while (t < lag) {
								t += Time.deltaTime;
								yield return null;
						}

						t = 0;
						while (true) {
								float x = t * speed;
								// Ease-out curve: f is 0 at x=0, 0.75 at x=0.5 and 1 at x=1, so
								// the motion slows near the end; with speed 1.5 the slide takes
								// about 0.67 s.
								float f = 1 - (x - 1) * (x - 1);
								Vector3 p = startPos + f * (endPos - startPos);
								// Snaps exactly onto endPos once x passes 1.
								if (x > 1) {
										transform.localPosition = endPos;
										break;
								}
								t += Time.deltaTime;
								transform.localPosition = p;
								yield return null;
						}
				}
		}
}
