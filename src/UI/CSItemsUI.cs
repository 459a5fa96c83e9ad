/*
 * Builds and runs the inventory bar. Init sorts the panel's buttons into inventory items,
 * interaction modes ("(Interact)" names) and menu options ("(Option)" names), then hooks their
 * click handlers. UpdateItems matches the shown items to the scene inventory's names, and
 * PositionItems lays them out; both run again whenever the device orientation changes. Clicks on
 * items and mode buttons share one selection state, made of selectedItem and the hint, combine and
 * inspect flags, which OnItemClicked updates through DeselectCurrent. Option clicks open or close
 * the exit and save dialogs and set the interact UI's blocking flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSItemsUI : MonoBehaviour {

	private CSScene scene;
	
	public CSExitDialog exitDialog;
	public CSSaveDialog saveDialog;
	
	private Camera mainCamera;
	
	/// <summary>
	/// Each plain button, keyed by its GameObject name; UpdateItems finds buttons here by inventory
	/// item name.
	/// </summary>
	private SortedList<string, UIButton> items = new SortedList<string, UIButton>();
	/// <summary>
	/// Buttons for items now in the inventory; sorting by name fixes their left-to-right order in
	/// PositionItems.
	/// </summary>
	private SortedList<string, UIButton> activeItems = new SortedList<string, UIButton>();
	/// <summary>
	/// Mode and option buttons together; DeselectCurrent and SelectCombineWith look up fixed keys
	/// here, so those button names must match.
	/// </summary>
	private SortedList<string, UIButton> options = new SortedList<string, UIButton>();

	public string selectedItem;
	
	public UIPanel panel = null;
	
	public bool combineSelected = false;
	/// <summary>
	/// Set only by SelectCombineWith; clicking Merge directly turns the mode on without assigning
	/// it.
	/// </summary>
	public CSInteractableObject combineFirstObject;
	
	public bool inspectSelected = false;
	public bool hintSelected = false;
	
	public CSItem selectedItemObject {
		get {
			if(string.IsNullOrEmpty(selectedItem)) {
				return null;
			}
			return scene.items.GetItemObject(selectedItem);
		}
	}
	
	private DeviceOrientation currentOrientation;

	public void Init(CSScene scene) {
		this.scene = scene;
		currentOrientation = Input.deviceOrientation;
		// PositionItems reads the screen size from this camera.
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
		
		UIButton[] children = panel.gameObject.GetComponentsInChildren<UIButton>();
		// SortedList.Add throws on a duplicate name, so child button names must be unique; item
		// buttons stay hidden until UpdateItems lists them.
		for(int i = 0; i < children.Length; i++) {
			if(children[i].name.Contains("(Option)")) {
				options.Add(children[i].name, children[i]);
				UIEventListener.Get(children[i].gameObject).onClick += OnOptionClicked;
				children[i].gameObject.SetActive(true);
			} else if(children[i].name.Contains("(Interact)")) {
				options.Add(children[i].name, children[i]);
				UIEventListener.Get(children[i].gameObject).onClick += OnItemClicked;
				children[i].gameObject.SetActive(true);
			} else {
				items.Add(children[i].name, children[i]);
				UIEventListener.Get(children[i].gameObject).onClick += OnItemClicked;
				children[i].gameObject.SetActive(false);
			}
		}
		
		UpdateItems();
	}
	
	public void UpdateItems() {
		bool finished;
		// Removing by key inside the indexed loop shifts later entries down and skips the one
		// after it, so passes repeat until one removes nothing.
		do {
			finished = true;
			for(int i = 0; i < activeItems.Count; i++) {
				if(!scene.items.itemNames.Contains(activeItems.Keys[i])) {
					activeItems.Values[i].gameObject.SetActive(false);
					print("Removing item for inventory display " + activeItems.Keys[i] + activeItems.Values[i].name);
					activeItems.Remove(activeItems.Keys[i]);
					finished = false;
				}
			}
		} while(!finished);
		
		// An inventory name with no matching button throws, so each item needs a button in the
		// panel.
		foreach(string s in scene.items.itemNames) {
			UIButton button;
			if(activeItems.ContainsKey(s)) {
				continue;
			}
			if(!activeItems.ContainsKey(s) && items.TryGetValue(s, out button)) {
				print("Adding new item " + s);
				activeItems.Add(s, button);
			} else {
				throw new Exception("The item named " + s + " does not exist");
			}
		}
		
		PositionItems();
	}
	
	private void PositionItems() {
		
		// 74 px per item and per option plus 40; for example, 3 items and 4 options give 222 + 40
		// + 296 = 558.
		float width = 74 * activeItems.Count + 40 + 74 * options.Count;
		print("Panel width " + width.ToString() + " " + mainCamera.pixelWidth);
		// On screens under 1080 px tall, the bar grows to the camera width minus 2, for example
		// 1278 on 1280x720.
		if(width < mainCamera.pixelWidth - 2 && mainCamera.pixelHeight < 1080) {
			width = mainCamera.pixelWidth - 2;
		}
		// On taller screens, the minimum is 1070 scaled by aspect ratio, for example
		// 1070*1920/1080 ≈ 1902.
		if(mainCamera.pixelHeight >= 1080 && width < 1070f * mainCamera.pixelWidth / mainCamera.pixelHeight) {
			width = 1070f * mainCamera.pixelWidth / mainCamera.pixelHeight;
		}
		print("Panel width " + width.ToString());
		panel.clipRange = new Vector4(0, 0, width, 64);
		Transform bg = panel.GetComponentInChildren<UITiledSprite>().transform;
		bg.localScale = new Vector3(width, bg.localScale.y, 0);

		// Items run rightwards from 34 px inside the left edge; CSUIItem.Init records the new spot
		// as the rest pose, so it must follow the move.
		float x = -width / 2 + 34;
		for(int i = 0; i < activeItems.Count; i++) {
			UIButton button = activeItems.Values[i];
			button.gameObject.SetActive(true);
			button.transform.localPosition = new Vector3(x, 0, 0);
			x += 74;
			button.GetComponent<CSUIItem>().Init();
		}
		
		// Options fill leftwards from the right edge in reverse key order, so the greatest key
		// sits rightmost; options without CSUIItem are skipped.
		x = width / 2 - 34;
		for(int i = options.Count - 1; i >= 0; i--) {
			UIButton button = options.Values[i];
			button.gameObject.SetActive(true);
			button.transform.localPosition = new Vector3(x, 0, 0);
			x -= 74;
			CSUIItem item = button.GetComponent<CSUIItem>();
			if(item != null) {
				item.Init();
			}
		}
	}
	
	/// <summary>
	/// Clears one selection per call, checked in the order hint, combine, inspect, then item.
	/// </summary>
	public void DeselectCurrent() {
		if(hintSelected) {
			options["(Interact)Hint"].GetComponent<CSUIItem>().OnItemDeselected();
			hintSelected = false;
			return;
		}
		if(combineSelected) {
			options["(Interact)Merge"].GetComponent<CSUIItem>().OnItemDeselected();
			combineSelected = false;
			return;
		}
		if(inspectSelected) {
			options["(Interact)Inspect"].GetComponent<CSUIItem>().OnItemDeselected();
			inspectSelected = false;
			return;
		}
		if(!string.IsNullOrEmpty(selectedItem)) {
			UIButton b;
			// An item gone from the inventory has no button left to animate, so only the name is
			// cleared.
			if(!activeItems.TryGetValue(selectedItem, out b)) {
				selectedItem = null;
				return;
			}
			b.GetComponent<CSUIItem>().OnItemDeselected();
			selectedItem = null;
		}
	}
	
	public void SelectCombineWith(CSInteractableObject first) {
		combineSelected = true;
		combineFirstObject = first;
		options["(Interact)Merge"].GetComponent<CSUIItem>().OnItemSelected();
	}
	
	private void OnItemClicked(GameObject which) {
		bool changed = false;
		
		if(which.name == "(Interact)Merge") {
			if(combineSelected) {
				combineSelected = false;
				which.GetComponent<CSUIItem>().OnItemDeselected();
			} else {
				DeselectCurrent();
				combineSelected = true;
				which.GetComponent<CSUIItem>().OnItemSelected();
			}
			changed = true;
		}
		if(which.name == "(Interact)Hint") {
			if(hintSelected) {
				hintSelected = false;
				which.GetComponent<CSUIItem>().OnItemDeselected();
			} else {
				DeselectCurrent();
				hintSelected = true;
				which.GetComponent<CSUIItem>().OnItemSelected();
			}
			changed = true;
		}
		if(which.name == "(Interact)Inspect") {
			if(inspectSelected) {
				inspectSelected = false;
				which.GetComponent<CSUIItem>().OnItemDeselected();
			} else {
				DeselectCurrent();
				inspectSelected = true;
				which.GetComponent<CSUIItem>().OnItemSelected();
			}
			changed = true;
		}
		
		// After a mode button click, any selected inventory item is deselected as well.
		if(changed) {
			if (!string.IsNullOrEmpty(selectedItem)) {
				print("Deselecting item: " + selectedItem);
				activeItems[selectedItem].GetComponent<CSUIItem>().OnItemDeselected();
				selectedItem = null;
			}
			return;
		}
		
		// On an item click, combine mode is cancelled, while hint or inspect runs on the item and
		// stays on; otherwise the click toggles this item's selection.
		foreach(KeyValuePair<string, UIButton> kvp in activeItems) {
			print(which.name);
			if(kvp.Key == which.name) {
				print("Selected item: " + selectedItem);
				if(combineSelected) {
					DeselectCurrent();
				}
				if(hintSelected) {
					scene.items.GetItemObject(which.name).Hint(scene);
					return;
				}
				if(inspectSelected) {
					scene.items.GetItemObject(which.name).Inspect(scene);
					return;
				}
				if(selectedItem == kvp.Key) {
					print("Deselecting");
					kvp.Value.GetComponent<CSUIItem>().OnItemDeselected();
					selectedItem = null;
				} else {
					// A previous selection may name an "(Interact)" button, which lives in
					// options.
					if(selectedItem != null && selectedItem != string.Empty) {
						if(selectedItem.Contains("(Interact)")) {
							options[selectedItem].GetComponent<CSUIItem>().OnItemDeselected();
						} else {
							activeItems[selectedItem].GetComponent<CSUIItem>().OnItemDeselected();
						}
					}
					kvp.Value.GetComponent<CSUIItem>().OnItemSelected();
					selectedItem = kvp.Key;
				}
				return;
			}
		}
		// Any click not matched above, including other "(Interact)" names, throws.
		throw new Exception("Unknown");
	}
	
	private void OnOptionClicked(GameObject which) {
		print(which.name);
		
		if(which.name == "(Option)ZExit") {
			if(!exitDialog.gameObject.activeInHierarchy) {
				scene.interactUI.blockingMenuPresent = true;
				exitDialog.gameObject.SetActive(true);
			} else {
				exitDialog.gameObject.SetActive(false);
				scene.interactUI.blockingMenuPresent = false;
			}
			return;
		}
		if(which.name == "(Option)Save") {
			if(!saveDialog.gameObject.activeInHierarchy) {
				// Control is released at once, so this only checks that the main character's
				// control is free before the dialog opens.
				bool success = scene.mainCharacter.TryAllocateControl();
				if(!success) {
					return;
				}
				scene.mainCharacter.DeallocateControl();
				saveDialog.gameObject.SetActive(true);
				scene.interactUI.blockingMenuPresent = true;
			} else {
				saveDialog.gameObject.SetActive(false);
				scene.interactUI.blockingMenuPresent = false;
			}
			return;
		}
		
		throw new Exception("Unknown");
	}
	
	private void Update() {
		DeviceOrientation newOrientation = Input.deviceOrientation;
		// Face-up, face-down and unknown readings are ignored, so laying the device flat does not
		// relayout the bar.
		if(newOrientation != currentOrientation &&
		   newOrientation != DeviceOrientation.FaceDown &&
		   newOrientation != DeviceOrientation.FaceUp &&
		   newOrientation != DeviceOrientation.Unknown) {
			currentOrientation = newOrientation;
			UpdateItems();
		}
	}
}
