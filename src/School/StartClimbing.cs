/*
 * Runs once when the scene starts and drives the main character through a scripted climb. It puts
 * the character into climb mode with gravity off and its capsule as a trigger. It then waits for
 * the scene transition to finish and for control of the character to be granted. Once the
 * character is at or below `endOfClimb`'s height, it restores the physics settings and gives
 * control back.
 */
using UnityEngine;
using System.Collections;

namespace School {
	public class StartClimbing : MonoBehaviour {
		
		public	Transform	endOfClimb;
		
		
		IEnumerator Start() {
			// Relies on exactly one GameObject tagged "Scene" that carries a CSScene. Without one,
			// this line throws.
			CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
			
			yield return null;
			
			scene.mainCharacter.StartClimb(-1.0f);
			// Gravity off and a trigger collider stop physics from pulling the character down or
			// blocking it during the climb; both are reset after the loop.
			scene.mainCharacter.GetComponent<Rigidbody>().useGravity = false;
			scene.mainCharacter.GetComponent<CapsuleCollider>().isTrigger = true;
			
			while(!scene.IsSceneTransitionDone())
				yield return null;
			
			while(!scene.mainCharacter.TryAllocateControl())
				yield return null;
			
			// Polls every frame and continues once the character's y is no longer above the
			// target. For example, a start at y 10 with `endOfClimb` at y 2 ends the climb at y 2
			// or just below it.
			while(scene.mainCharacter.transform.position.y > endOfClimb.position.y)
				yield return null;
			
			print("END OF CLIMB");
			scene.mainCharacter.EndClimb();
			scene.mainCharacter.GetComponent<Rigidbody>().useGravity = true;
			scene.mainCharacter.GetComponent<CapsuleCollider>().isTrigger = false;
			// Releases the control acquired by TryAllocateControl above, so the character can take
			// other commands again.
			scene.mainCharacter.DeallocateControl();
			
			yield return null;
		}
	}
}
