/*
 * Wires the exit dialog's three buttons. Exiting to the main menu and quitting both autosave
 * first, but only when the main character's control can be taken. "No" hides the dialog and clears
 * the scene's blocking-menu flag.
 */
using UnityEngine;

public class CSExitDialog : MonoBehaviour {
	public GameObject exitToMainMenuButton;
	public GameObject exitButton;
	public GameObject noButton;
	
	// Use this for initialization
	void Start () {
		UIEventListener.Get(exitToMainMenuButton).onClick += OnExitToMainMenu;
		UIEventListener.Get(exitButton).onClick += OnExit;
		UIEventListener.Get(noButton).onClick += OnNo;
	}
	
	void OnExitToMainMenu(GameObject obj) {
		CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
		// If control cannot be taken, the scene is left without autosaving.
		if (scene.mainCharacter.TryAllocateControl()) {
			scene.Autosave();
		}
		Application.LoadLevel("Main Menu");
	}

	void OnExit(GameObject obj) {
		CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
		if (scene.mainCharacter.TryAllocateControl()) {		
			scene.Autosave();
		}
		
		Application.Quit();
	}

	void OnNo(GameObject obj) {
		gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>().interactUI.blockingMenuPresent = false;
	}
}
