// The objects that each Unity level of the game holds, wired as the scripts' public fields expect (no art).
// EngineHost calls Build with a level's name whenever the game loads that level; tests reuse these builders.
using System;
using UnityEngine;

public static class Levels
{
	/// <summary>
	/// Each name becomes one CSUIItem button, with a Background widget child, under ItemsPanel in
	/// GameScene, in this order, and the names are used as object names exactly as written.
	/// </summary>
	public static readonly string[] itemNames = { "RoomKey", "Paperclip", "Papers", "Handkerchief", "Vodka", "JanitorKey", "ComputerAccessDevice", "Crowbar", "IDCard", "Laxative", "Pencil", "Vaccine", "Flashlight", "Ink", "Baterries", "LightBulb", "LightSaber" };

	public static void Build(string level)
	{
		// The four menu levels match by exact name. Any other name, an unknown one included, is
		// built as a game scene with only the shared rig.
		if (level == "Main Menu")
			MainMenu();
		else if (level == "Load Game")
			LoadGame();
		else if (level == "Options")
			Options();
		else if (level == "Credits")
			CreditsRoll();
		else
			GameScene(level);
	}

	/// <summary>A new object, under the given parent, with the given components added.</summary>
	public static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		// Components are added in the order given, and an empty list gives a bare object with only
		// its Transform.
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	static GameObject Button(string name, Transform parent, params Type[] components)
	{
		// A clickable object gets the caller's components first, then a UIButton and a BoxCollider
		// on the same object.
		GameObject go = Make(name, parent, components);
		go.AddComponent<UIButton>();
		go.AddComponent<BoxCollider>();
		return go;
	}

	static GameObject LabelledButton(string name, Transform parent, params Type[] components)
	{
		GameObject go = Button(name, parent, components);
		// The text goes on a child object named Label, not on the button itself.
		Make("Label", go.transform, typeof(UILabel));
		return go;
	}

	/// <summary>A level's music: a looping placeholder clip (no art).</summary>
	static GameObject Music(GameObject go)
	{
		// The object must already carry an AudioSource; otherwise GetComponent gives null and this
		// line throws. The clip is given a length of 60 seconds, and with loop set the source
		// keeps playing until stopped. The same object is returned so callers can chain
		// AddComponent on it.
		go.GetComponent<AudioSource>().clip = new AudioClip { name = go.name, length = 60 };
		go.GetComponent<AudioSource>().loop = true;
		return go;
	}

	static Camera UICamera(string name)
	{
		// UI cameras are made at the root and are orthographic. GameScene moves its own under the
		// UI root afterwards.
		Camera camera = Make(name, null, typeof(Camera)).GetComponent<Camera>();
		camera.orthographic = true;
		return camera;
	}

	static void MainMenu()
	{
		Camera camera = UICamera("Camera");
		GameObject panel = Make("Panel", camera.transform, typeof(UIPanel));
		panel.AddComponent<MainMenu.MainMenuEnter>().camera = camera;
		// Continue and Load Game are kept in locals because GenuineValidator is given their
		// UIButtons below.
		GameObject continueButton = Button("Continue", panel.transform, typeof(MainMenu.OnContinueButton));
		GameObject loadButton = Button("Load Game", panel.transform, typeof(MainMenu.OnLoadGameButton));
		Button("New Game", panel.transform, typeof(MainMenu.OnNewGameButton));
		Button("Options", panel.transform, typeof(MainMenu.OnOptionsGameButton));
		Button("Tutorial", panel.transform, typeof(MainMenu.OnTutorialGameButton));
		Button("Exit", panel.transform, typeof(MainMenu.OnExitButton));
		Music(Make("Music", null, typeof(AudioSource), typeof(MainMenu.SoundControl)));
		GameObject label = Make("Genuine Label", panel.transform, typeof(UILabel));
		// Built hidden, and the validator holds the only reference to it.
		label.SetActive(false);
		MainMenu.GenuineValidator validator = Make("GenuineValidator", null).AddComponent<MainMenu.GenuineValidator>();
		validator.genuineLabel = label;
		validator.continueButton = continueButton.GetComponent<UIButton>();
		validator.loadButton = loadButton.GetComponent<UIButton>();
	}

	static void LoadGame()
	{
		Camera camera = UICamera("Camera");
		for (int i = 1; i <= 8; i++)
			LabelledButton("Slot" + i, camera.transform).AddComponent<LoadGame.SaveSlot>().slotIndex = i;
		Button("Back", camera.transform, typeof(LoadGame.BackButton));
	}

	static void Options()
	{
		Camera camera = UICamera("Camera");
		// The Back button's OnBackButton holds all six controls, so the sliders and checkboxes are
		// made after it and assigned straight into its fields.
		Options.OnBackButton back = Button("Back", camera.transform).AddComponent<Options.OnBackButton>();
		back.voiceVolume = Make("Voice Volume", camera.transform, typeof(UISlider)).GetComponent<UISlider>();
		back.ambientVolume = Make("Music Volume", camera.transform, typeof(UISlider)).GetComponent<UISlider>();
		back.pixelMissPenalty = Make("Pixel Miss Penalty", camera.transform, typeof(UISlider)).GetComponent<UISlider>();
		back.subtitles = Make("Subtitles", camera.transform, typeof(UICheckbox)).GetComponent<UICheckbox>();
		back.fastRotations = Make("Fast Rotations", camera.transform, typeof(UICheckbox)).GetComponent<UICheckbox>();
		back.bigSelector = Make("Big Selector", camera.transform, typeof(UICheckbox)).GetComponent<UICheckbox>();
		// The Music Volume slider also carries an AmbientVolumeControl that points back at the
		// same slider.
		back.ambientVolume.gameObject.AddComponent<Options.AmbientVolumeControl>().slider = back.ambientVolume;
	}

	static void CreditsRoll()
	{
		Camera camera = UICamera("Camera");
		// Music sets the clip on the Credits object's AudioSource and returns that object, so
		// ScrollBehaviour sits beside the music, and its panel is a sibling under the camera.
		Credits.ScrollBehaviour scroll = Music(Make("Credits", camera.transform, typeof(AudioSource))).AddComponent<Credits.ScrollBehaviour>();
		scroll.panel = Make("Panel", camera.transform, typeof(UIPanel)).GetComponent<UIPanel>();
	}

	/// <summary>A walking person (Peter or anyone else): an Animator with an avatar running Animator.personController,
	/// the right hand at PickUpHand (a little ahead of him, at hand height), a grab anchor, footsteps, a capsule and a Rigidbody.</summary>
	public static CSCharacterController Person(string name, Transform parent = null)
	{
		GameObject person = Make(name, parent, typeof(Animator), typeof(AudioSource), typeof(CapsuleCollider), typeof(Rigidbody));
		CSCharacterController controller = person.AddComponent<CSCharacterController>();
		controller.pickUpHand = Make("PickUpHand", person.transform);
		// PickUpHand sits 0.25 right, 1 up and 0.3 ahead of the person's origin in local units.
		// The grab anchor, at 0.2, 1.1, 0.35, is slightly higher and further out.
		controller.pickUpHand.transform.localPosition = new Vector3(0.25f, 1, 0.3f);
		controller.grabAnchor = Make("GrabAnchor", person.transform);
		controller.grabAnchor.transform.localPosition = new Vector3(0.2f, 1.1f, 0.35f);
		Animator animator = person.GetComponent<Animator>();
		animator.avatar = new Avatar();
		// The animator's right hand is the PickUpHand object itself, so the right hand bone and
		// the pick-up point are one transform.
		animator.rightHand = controller.pickUpHand.transform;
		return controller;
	}

	/// <summary>The rig every game scene shares; what belongs to one scene only is added by the caller.</summary>
	public static CSScene GameScene(string level)
	{
		GameObject sceneObject = Make("Scene", null);
		// The object is tagged Scene, and sceneName is the level name exactly as passed to Build.
		sceneObject.tag = "Scene";
		CSScene scene = sceneObject.AddComponent<CSScene>();
		scene.sceneName = level;

		GameObject mainCamera = Make("MainCamera", null, typeof(Camera), typeof(CSCameraController));
		// The MainCamera tag is what Camera.main looks up, so MoveToInteractEx casts its rays from
		// this camera.
		mainCamera.tag = "MainCamera";

		scene.mainCharacter = Person("Peter Frog");

		Transform uiRoot = Make("UI Root", null, typeof(UIRoot)).transform;
		Camera uiCamera = UICamera("UICamera");
		uiCamera.transform.parent = uiRoot;
		// The UI camera and the five action buttons below share the Interact UI layer.
		uiCamera.gameObject.layer = LayerMask.NameToLayer("Interact UI");

		scene.interactUI = Make("InteractUI", uiRoot).AddComponent<CSInteractUI>();
		scene.interactUI.interactUICamera = uiCamera;
		scene.interactUI.selectionPanel = Make("SelectionPanel", uiCamera.transform, typeof(UIPanel)).GetComponent<UIPanel>();
		Transform selection = scene.interactUI.selectionPanel.transform;
		// There are eight each of small circle, big circle and label, with indices 0 to 7, all
		// built inactive.
		for (int i = 0; i < 8; i++)
		{
			Make("Sprite (Circle) " + i, selection, typeof(UIWidget)).SetActive(false);
			Make("BigSprite (Circle) " + i, selection, typeof(UIWidget)).SetActive(false);
			Make("USelectedLabel" + i, selection, typeof(UILabel)).SetActive(false);
		}
		Make("ZSelectedDragged", selection, typeof(UILabel)).SetActive(false);
		scene.interactUI.panel = Make("ActionPanel", uiCamera.transform, typeof(UIPanel)).GetComponent<UIPanel>();
		// There are five action buttons, each with UIButtonOffset, moved onto the Interact UI
		// layer after Button returns.
		foreach (string action in new[] { "Inspect", "TalkTo", "Use", "PickUp", "CombineWith" })
			Button(action, scene.interactUI.panel.transform, typeof(UIButtonOffset)).layer = LayerMask.NameToLayer("Interact UI");
		scene.interactUI.dragLine = Make("DragLine", uiCamera.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
		scene.interactUI.dragLine.gameObject.SetActive(false);

		scene.itemsUI = Make("ItemsUI", uiRoot).AddComponent<CSItemsUI>();
		GameObject itemsPanel = Make("ItemsPanel", uiCamera.transform, typeof(UIPanel));
		// CSPanelInRange gets the UIRoot component from the root object made above.
		itemsPanel.AddComponent<CSPanelInRange>().uiRoot = uiRoot.GetComponent<UIRoot>();
		scene.itemsUI.panel = itemsPanel.GetComponent<UIPanel>();
		Make("Background", itemsPanel.transform, typeof(UITiledSprite));
		foreach (string item in itemNames)
			Make("Background", Button(item, itemsPanel.transform, typeof(CSUIItem)).transform, typeof(UIWidget));
		// Option entries take the same shape as items (a button with CSUIItem and a Background
		// child) and are told apart only by their names.
		foreach (string option in new[] { "(Interact)Merge", "(Interact)Hint", "(Interact)Inspect", "(Option)Save", "(Option)ZExit" })
			Make("Background", Button(option, itemsPanel.transform, typeof(CSUIItem)).transform, typeof(UIWidget));

		CSExitDialog exitDialog = Make("ExitDialog", uiCamera.transform).AddComponent<CSExitDialog>();
		exitDialog.exitToMainMenuButton = LabelledButton("To Main Menu", exitDialog.transform);
		exitDialog.exitButton = LabelledButton("Exit", exitDialog.transform);
		exitDialog.noButton = LabelledButton("No", exitDialog.transform);
		// The dialog is hidden only after its buttons are assigned, and its child buttons go
		// inactive with it.
		exitDialog.gameObject.SetActive(false);
		scene.itemsUI.exitDialog = exitDialog;

		CSSaveDialog saveDialog = Make("SaveDialog", uiCamera.transform).AddComponent<CSSaveDialog>();
		GameObject[] slots = new GameObject[8];
		// The names Save1 to Save8 map to the fields save1 to save8 through the 0-based slots
		// array.
		for (int i = 0; i < 8; i++)
			slots[i] = LabelledButton("Save" + (i + 1), saveDialog.transform);
		saveDialog.save1 = slots[0]; saveDialog.save2 = slots[1]; saveDialog.save3 = slots[2]; saveDialog.save4 = slots[3];
		saveDialog.save5 = slots[4]; saveDialog.save6 = slots[5]; saveDialog.save7 = slots[6]; saveDialog.save8 = slots[7];
		saveDialog.back = LabelledButton("Back", saveDialog.transform);
		saveDialog.gameObject.SetActive(false);
		scene.itemsUI.saveDialog = saveDialog;

		scene.conversationUI = Make("ConversationsUI", uiRoot).AddComponent<CSConversationsUI>();
		scene.conversationUI.subtitleLabel = Make("Subtitle", uiCamera.transform, typeof(UILabel)).GetComponent<UILabel>();
		// There are five option buttons, Option0 to Option4, stored 0-based in the same order.
		scene.conversationUI.optionButtons = new UIButton[5];
		for (int i = 0; i < 5; i++)
			scene.conversationUI.optionButtons[i] = LabelledButton("Option" + i, uiCamera.transform).GetComponent<UIButton>();

		// The ambient sound object is made at the root. On a later level, its
		// CSAmbientSoundControl finds a copy already kept from an earlier level and destroys
		// itself in Start.
		scene.ambiendSoundControl = Music(Make("AmbientSound", null, typeof(AudioSource))).AddComponent<CSAmbientSoundControl>();
		uiRoot.position = new Vector3(0, 1000, 0); // the UI's buttons stay out of the way of the rays cast into the scene
		return scene;
	}
}
