/*
 * Rotates a transform about the world up axis for about one second, in either direction, as
 * coroutines that callers await. Start records the resting rotation. The two Close methods snap
 * back to that rotation at the end, while the Open methods leave the transform wherever the last
 * frame put it. Each Open is paired with the Close that turns the opposite way.
 */
using UnityEngine;
using System.Collections;

namespace ProLab
{
	public class TubeComponentController : MonoBehaviour {
		
		/// <summary>
		/// Captured once in Start, so the closed pose is whatever rotation the object had when the
		/// scene began.
		/// </summary>
		private Quaternion closedRotation;

		// Use this for initialization
		void Start () {
			closedRotation = transform.rotation;
			
		}
		
		public IEnumerator OpenToOutside()
		{
			var t = 0.0f;
			while(t < 1.0f)
			{
				// Converts 90 degrees per second into radians: about 1.57 per second, or roughly
				// 0.026 per frame at a deltaTime of 0.0167. The loop runs until at least one
				// second has elapsed, so the total turn is near 90 degrees. The negative sign
				// turns it the other way.
				transform.RotateAround(Vector3.up, - Time.deltaTime * 90.0f * 3.141f / 180.0f);
				t += Time.deltaTime;
				yield return null;
			}
		}
		
		public IEnumerator CloseToOutside()
		{
			var t = 0.0f;
			while(t < 1.0f)
			{
				transform.RotateAround(Vector3.up, Time.deltaTime * 90.0f * 3.141f / 180.0f);
				t += Time.deltaTime;
				yield return null;
			}
			
			yield return null;
			
			// The accumulated per-frame steps only approximate 90 degrees, so the final assignment
			// sets the exact recorded closed rotation.
			transform.rotation = closedRotation;

			yield return null;
		}
		
		public IEnumerator OpenToInside()
		{
			var t = 0.0f;
			while(t < 1.0f)
			{
				transform.RotateAround(Vector3.up, Time.deltaTime * 90.0f * 3.141f / 180.0f);
				t += Time.deltaTime;
				yield return null;
			}
		}
		
		public IEnumerator CloseToInside()
		{
			var t = 0.0f;
			while(t < 1.0f)
			{
				transform.RotateAround(Vector3.up, - Time.deltaTime * 90.0f * 3.141f / 180.0f);
				t += Time.deltaTime;
				yield return null;
			}
			
			yield return null;
			
			// This method reverses OpenToInside and finishes on the same snap to the rotation
			// recorded in Start.
			transform.rotation = closedRotation;

			yield return null;
		}	
	}
}
