/*
 * Plays a ring animation once when the scene starts. Start waits for the scene transition and for
 * control of the main character, then drops each ring in turn and shows the light cone when the
 * first ring lands. After the last ring lands it enables person1 and person2 and raises the rings
 * in reverse order. The ring coroutines report their progress through ringsDown, which Start
 * polls.
 */
using UnityEngine;
using System.Collections;

namespace GeekSecretRoom
{
	public class RingsAnimation : MonoBehaviour
	{
		public GameObject lightCone;
		public GameObject person1;
		public GameObject person2;
		public float height = 3;
		public GameObject[] rings;
		public AudioClip ringsSound;

		private bool[] ringsDown;

		IEnumerator Start()
		{
			ringsDown = new bool[rings.Length];

			var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

			while(!scene.IsSceneTransitionDone())
				yield return null;

			while(!scene.mainCharacter.TryAllocateControl())
			{
				yield return null;
			}
			audio.PlayOneShot(ringsSound);
			
			int index = 0;
			float t=0;
			// Rings start 0.1 s apart and move at the same time. At least one ring is needed,
			// since ringsDown[rings.Length-1] is read below.
			while(index<rings.Length)
			{
				StartCoroutine(MoveRingDown(index));
				t=0;
				while(t<0.1f)
				{
					t += Time.deltaTime;
					yield return null;
				}
				index++;
			}
			
			bool activatedCone = false;
			
			while(true)
			{
				if(ringsDown[0] && !activatedCone)
				{
					activatedCone = true;
					if(lightCone!=null)
					{
						lightCone.SetActive(true);
						StartCoroutine(MoveConeUp());
					}
				}
				if(ringsDown[rings.Length-1])
				{
					break;
				}
				yield return null;
			}
			
			if(person1!=null)
				person1.SetActive(true);
			if(person2!=null)
				person2.SetActive(true);
			
			index = rings.Length-1;
			while(index>=0)
			{
				StartCoroutine(MoveRingUp(index));
				t=0;
				while(t<0.1f)
				{
					t += Time.deltaTime;
					yield return null;
				}
				index--;
			}

			// Control is released once the last MoveRingUp has started, not when it finishes.
			scene.mainCharacter.DeallocateControl();
		}

		IEnumerator MoveConeUp()
		{
			float t=0;
			var startScale = lightCone.transform.localScale;
			while(t<0.5f)
			{
				lightCone.transform.localScale = startScale * (1+t*0.2f);
				t += Time.deltaTime;
				yield return null;
			}
			lightCone.SetActive(false);
			
			yield return null;			
		}
		
		IEnumerator MoveRingDown(int index)
		{            
			GameObject ring = rings[index];
			Vector3 endPosition = ring.transform.position;
			
			ring.SetActive(true);
	
			float t=0; 
			while(t<1)
			{
				// With height 3, the offset is 3 at t=0, 1.5 at t=0.25 and 0 at t=1, so the ring
				// falls fast and then slows.
				ring.transform.position = endPosition + new Vector3(0,height*(1 - Mathf.Sqrt(t)),0);
				t += Time.deltaTime; 
				yield return null;
			}
			ring.transform.position = endPosition;
			ringsDown[index] = true;
			
			yield return null;
		}
		
		IEnumerator MoveRingUp(int index)
		{
			GameObject ring = rings[index];
			Vector3 startPosition = ring.transform.position;
			
			float t=0;
			while(t<1)
			{
				// With height 3, the rise is 0.75 at t=0.5; the ring ends height above its resting
				// spot and is then hidden.
				ring.transform.position = startPosition + new Vector3(0,height*t*t,0);
				t += Time.deltaTime; 
				yield return null;
			}
			ring.transform.position = startPosition + new Vector3(0,height,0);
			ringsDown[index] = false;
			ring.SetActive(false);

			yield return null;
		}
	}
}
