/*
 * Walks the player through the interface once it holds control of the main character. It first
 * asks for a zoom and waits until the camera's target distance actually changes. It then shows the
 * exit, save, combine and inspect markers one at a time, each visible only while its conversation
 * plays. After releasing control it enables the next tutorial object.
 */
using UnityEngine;
using System.Collections;

namespace Tutorial
{

public class InterfaceTutorial : MonoBehaviour
{
	public GameObject exitMarker;
	public GameObject saveMarker;
	public GameObject inspectMarker;
	public GameObject combineMarker;

	public GameObject newTutorial;

    IEnumerator Start()
    {
        var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

        while (!scene.mainCharacter.TryAllocateControl()) yield return null;

        CSCameraController mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CSCameraController>();

        // The distance is sampled before the prompt. The wait that follows ends only when no
        // finger is down and this value has moved by at least 0.1.
        float initialDistance = mainCamera.GetTargetDistance();
        yield return scene.conversationUI.Play("ZoomInOut", scene.gameObject);
        
        while (Input.touchCount != 0 || Mathf.Abs(initialDistance - mainCamera.GetTargetDistance()) < 0.1f) yield return null;
        
		exitMarker.SetActive( true );
        yield return scene.conversationUI.Play("ExitTutorial", scene.gameObject);
        
		exitMarker.SetActive( false );
		saveMarker.SetActive( true );

        yield return scene.conversationUI.Play("SaveTutorial", scene.gameObject);

		saveMarker.SetActive( false );
		combineMarker.SetActive( true );

        yield return scene.conversationUI.Play("CombineTutorial", scene.gameObject);
			
		combineMarker.SetActive( false );
		inspectMarker.SetActive( true );

        yield return scene.conversationUI.Play("InspectTutorial", scene.gameObject);

        inspectMarker.SetActive( false );
        scene.mainCharacter.DeallocateControl();

		newTutorial.SetActive(true);
        yield return null;
    }

}

}
