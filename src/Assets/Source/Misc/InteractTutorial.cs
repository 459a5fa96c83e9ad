/*
 * Runs a tutorial step once it holds control of the main character. It waits briefly, enables
 * every listed object, starts the animated interact marker and plays the interact conversation
 * before releasing control.
 */
using UnityEngine;
using System.Collections;

namespace Tutorial
{
    
public class InteractTutorial : MonoBehaviour
{
	public GameObject[] activateObjects;

    IEnumerator Start()
    {
        var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

        while (!scene.mainCharacter.TryAllocateControl()) yield return null;
		
		yield return new WaitForSeconds( 0.7f );
		
		yield return null;
		
		foreach( GameObject obj in activateObjects )
		{
			obj.SetActive( true );
		}

		StartCoroutine( AnimateInteractMarker() );

		yield return scene.conversationUI.Play("InteractTutorial", scene.gameObject);

        scene.mainCharacter.DeallocateControl();

        yield return null;
    }

	public GameObject interactMarker;

	IEnumerator AnimateInteractMarker()
    {
		interactMarker.SetActive( true );

		float t = 0;

		while ( interactMarker.activeSelf )
		{
			t += Time.deltaTime;
        
			// The scale grows toward 0.7 with a 0.2 s time constant (about 0.44 at t = 0.2) and
			// wobbles by ±20%. The loop runs until something deactivates the marker.
			float scale = 0.7f * (1 - Mathf.Exp( - t / 0.2f )) * (1 + 0.2f * Mathf.Sin(5.0f*t));
        	interactMarker.transform.localScale = new Vector3(scale, scale, scale);

			yield return null;
		}
	}
}

}
