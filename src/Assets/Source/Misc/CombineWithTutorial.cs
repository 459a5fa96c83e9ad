/*
 * Runs one scripted tutorial step at start. It waits until it holds control of the main character,
 * shows the platform, walks to the waypoint, reveals both markers, plays the combine conversation
 * and then releases control.
 */
using UnityEngine;
using System.Collections;

namespace Tutorial
{
    
public class CombineWithTutorial : MonoBehaviour
{
	public GameObject marker1, marker2;
	public CSWaypoint waypoint;
	
	public GameObject platform;
	
    IEnumerator Start()
    {
        var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
	
        while (!scene.mainCharacter.TryAllocateControl()) yield return null;
		
		platform.SetActive( true );
		
		yield return scene.mainCharacter.MoveTo( waypoint );
		
		marker1.SetActive( true );
		marker2.SetActive( true );
        yield return scene.conversationUI.Play("CombineTutorialReal", scene.gameObject);

        scene.mainCharacter.DeallocateControl();
    }
}

}
