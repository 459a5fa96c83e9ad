/*
 * Runs the save menu with eight slot buttons and a back button. Start attaches one shared click
 * handler and fills each slot label from LoadGame.SaveSlot.FormatSavedGame for Save1.xml through
 * Save8.xml. A slot click writes the scene state to that slot's file, refreshes its label, closes
 * the dialog and clears the interact UI's blocking flag; back only closes and clears the flag.
 */
using UnityEngine;

public class CSSaveDialog : MonoBehaviour {

	public GameObject save1;
	public GameObject save2;
	public GameObject save3;
	public GameObject save4;
	public GameObject save5;
	public GameObject save6;
	public GameObject save7;
	public GameObject save8;
	public GameObject back;
	
	private void Start() {
		UIEventListener.Get(save1).onClick += OnClick;
		UIEventListener.Get(save2).onClick += OnClick;
		UIEventListener.Get(save3).onClick += OnClick;
		UIEventListener.Get(save4).onClick += OnClick;
		UIEventListener.Get(save5).onClick += OnClick;
		UIEventListener.Get(save6).onClick += OnClick;
		UIEventListener.Get(save7).onClick += OnClick;
		UIEventListener.Get(save8).onClick += OnClick;
		UIEventListener.Get(back).onClick += OnClick;
		// Each slot button needs a child named Label with a UILabel, and slot N reads SaveN.xml,
		// the same name OnClick builds.
		save1.transform.FindChild("Label").GetComponent<UILabel>().text = LoadGame.SaveSlot.FormatSavedGame("Save1.xml");
		save2.transform.FindChild("Label").GetComponent<UILabel>().text = LoadGame.SaveSlot.FormatSavedGame("Save2.xml");
		save3.transform.FindChild("Label").GetComponent<UILabel>().text = LoadGame.SaveSlot.FormatSavedGame("Save3.xml");
		save4.transform.FindChild("Label").GetComponent<UILabel>().text = LoadGame.SaveSlot.FormatSavedGame("Save4.xml");
		save5.transform.FindChild("Label").GetComponent<UILabel>().text = LoadGame.SaveSlot.FormatSavedGame("Save5.xml");
		save6.transform.FindChild("Label").GetComponent<UILabel>().text = LoadGame.SaveSlot.FormatSavedGame("Save6.xml");
		save7.transform.FindChild("Label").GetComponent<UILabel>().text = LoadGame.SaveSlot.FormatSavedGame("Save7.xml");
		save8.transform.FindChild("Label").GetComponent<UILabel>().text = LoadGame.SaveSlot.FormatSavedGame("Save8.xml");
	}
	
	private void OnClick(GameObject which) {
		// The scene is looked up by its tag on every click.
		CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
		if(which == back) {
			gameObject.SetActive(false);
			scene.interactUI.blockingMenuPresent = false;
			return;
		}
		// The clicked button picks the slot number; for example, save3 writes Save3.xml.
		int saveNum = 0;
		if(which == save1) {
			saveNum = 1;
		} else if(which == save2) {
			saveNum = 2;
		} else if(which == save3) {
			saveNum = 3;
		} else if(which == save4) {
			saveNum = 4;
		} else if(which == save5) {
			saveNum = 5;
		} else if(which == save6) {
			saveNum = 6;
		} else if(which == save7) {
			saveNum = 7;
		} else if(which == save8) {
			saveNum = 8;
		}
		string fileName = "Save" + saveNum.ToString() + ".xml";
		scene.state.SaveXml(fileName);
		
		// The label is refreshed after the write, so it shows the new save.
		which.transform.FindChild("Label").GetComponent<UILabel>().text = LoadGame.SaveSlot.FormatSavedGame(fileName);
		scene.interactUI.blockingMenuPresent = false;
		gameObject.SetActive(false);
	}
}
