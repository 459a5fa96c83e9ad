/*
 * Turns taps and drags on the game view into selections of interactable scene objects. Each frame,
 * Update reads single-touch begin and end phases. A tap raycasts through the main camera in a ring
 * around the touch and marks each object it finds with a numbered circle and label on
 * selectionPanel; a second tap near one of those circles starts that object's OnInteract
 * coroutine. A drag from one circle to another object records the pair as a combine in the scene's
 * items UI. GetAction separately opens a radial button menu whose chosen action is read back
 * through lastAction. Start must run before Update, since it fills the button table and caches the
 * scene, camera and layer masks that the input code reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSInteractUI : MonoBehaviour
{
	/// <summary>
	/// Presses whose screen y is below this many pixels are ignored by the selection logic; Unity
	/// screen y counts up from the bottom edge, so this reserves a strip along the bottom.
	/// </summary>
	public int itemsMenuPixelHeight = 64;

	/// <summary>
	/// While true, and for one further frame after it turns false, Update only repositions tags and
	/// skips input: with it true on frame N, frame N+1 sees the previous-frame flag still set and
	/// returns, and frame N+2 handles input again.
	/// </summary>
	public bool blockingMenuPresent = false;
	private bool wasBlockingMenuPresentPrevFrame = false;
	public UIPanel selectionPanel;
	public UIPanel panel;
	public Camera interactUICamera;
	public LineRenderer dragLine;

	private Camera mainCamera;

	/// <summary>
	/// Objects currently marked on screen, each paired with the circle and label GameObjects it
	/// borrowed from selectionPanel; entry i always uses the children numbered i, and
	/// AcquireClosestObject returns indexes into this list.
	/// </summary>
	private readonly List<KeyValuePair<CSInteractableObject, TagAndLabel>> acquiredObjects =
		new List<KeyValuePair<CSInteractableObject, TagAndLabel>>();

	private CSInteractableActions actionStore;

	private InteractMode interactMode;

	/// <summary>
	/// Keyed by the action enum, so iteration follows the enum's value order, which sets where each
	/// button lands around the radial menu.
	/// </summary>
	private readonly SortedDictionary<CSInteractableActions, UIButton> buttons =
		new SortedDictionary<CSInteractableActions, UIButton>();

	private float baseScale;

	private CSScene scene;

	/// <summary>
	/// Null means no sector filtering in AddHitOnTouch.
	/// </summary>
	private string[] sectors;

	private int hudLayer;

	private int ignoreRaycastLayer;

	/// <summary>
	/// Set false once two or more fingers touch and only restored when no fingers remain, so
	/// lifting one finger of a pinch never counts as a tap.
	/// </summary>
	private bool isTouchValid = true;

	private CSInteractableObject dragObject;
	/// <summary>
	/// Compared with the release point to tell a drag apart from a tap on the same circle.
	/// </summary>
	private Vector3 dragTouchDownPosition = Vector3.zero;

	public enum InteractMode
	{
		Idle,
		ObjectsAquired,
		InteractMenu
	}

	public void SetCullingSector(string sector)
	{
		sectors = new string[] { sector };
	}

	public void SetCullingSectors(string[] sectors)
	{
		this.sectors = sectors;
	}

	public string[] cullingSectors
	{
		get { return sectors; }
	}

	private void Start()
	{
		scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
		// Stored as bit masks rather than layer indexes so they can be inverted and combined
		// directly in raycast masks.
		hudLayer = 1 << LayerMask.NameToLayer("Interact UI");
		ignoreRaycastLayer = 1 << LayerMask.NameToLayer("Ignore Raycast");
		panel.gameObject.SetActive(false);
		// Captured before any animation touches the panel; the menu coroutine grows the panel from
		// zero back to this scale.
		baseScale = panel.transform.localScale.x;

		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
		buttons.Add(
			CSInteractableActions.Inspect, panel.transform.FindChild("Inspect").GetComponent<UIButton>());
		buttons.Add(
			CSInteractableActions.TalkTo, panel.transform.FindChild("TalkTo").GetComponent<UIButton>());
		buttons.Add(
			CSInteractableActions.Use, panel.transform.FindChild("Use").GetComponent<UIButton>());
		buttons.Add(
			CSInteractableActions.PickUp, panel.transform.FindChild("PickUp").GetComponent<UIButton>());
		// The combine button is hidden and never added to buttons, so the radial menu cannot show
		// it.
		panel.transform.FindChild("CombineWith").gameObject.SetActive(false);
		UIEventListener.Get(buttons[CSInteractableActions.Inspect].gameObject).onClick += OnButtonClicked;
		UIEventListener.Get(buttons[CSInteractableActions.TalkTo].gameObject).onClick += OnButtonClicked;
		UIEventListener.Get(buttons[CSInteractableActions.Use].gameObject).onClick += OnButtonClicked;
		UIEventListener.Get(buttons[CSInteractableActions.PickUp].gameObject).onClick += OnButtonClicked;
	}

	private void Update()
	{
		// Runs before the blocking check so marked circles keep following their objects while
		// input is suspended.
		PositionTags();
		if (blockingMenuPresent || wasBlockingMenuPresentPrevFrame)
		{
			wasBlockingMenuPresentPrevFrame = blockingMenuPresent;
			return;
		}
		wasBlockingMenuPresentPrevFrame = false;


		if (scene.mainCharacter.IsControlled())
		{
			return;
		}
		//Layer for the raycast should be different if we're in interact menu mode
		int interactLayerMask = interactMode == InteractMode.InteractMenu ? hudLayer : ~hudLayer;
		interactLayerMask &= ~ignoreRaycastLayer; //Ignore X Layer for raycasts
		bool mouseDown = false;
		bool mouseUp = false;
		Vector3 pressPosition = Input.mousePosition;
		// mouseDown and mouseUp come only from touch phases with exactly one finger down, never
		// from mouse buttons.
		if (Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Ended && isTouchValid)
			{
				mouseUp = true;
			}
		}
		if (Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began && isTouchValid)
			{
				mouseDown = true;
			}
		}
		// A second finger cancels any drag in progress and hides its line.
		if (Input.touchCount >= 2)
		{
			isTouchValid = false;
			dragObject = null;
			dragLine.gameObject.SetActive(false);
		}
		if (Input.touchCount == 0)
		{
			isTouchValid = true;
		}

		if (mouseDown)
		{
			dragTouchDownPosition = pressPosition;
		}

		if (dragObject != null)
		{
			dragLine.SetPosition(1,
			                     interactUICamera.ScreenToWorldPoint(pressPosition) + new Vector3(0.0f, 0.0f, 0.5f));
		}

		// While the radial menu is open, a release closes it and the frame ends so that the same
		// release cannot also select objects.
		if (interactMode == InteractMode.InteractMenu)
		{
			if (mouseUp)
			{
				print("C");
				interactMode = InteractMode.Idle;
			}
			return;
		}

		if (pressPosition.y < itemsMenuPixelHeight)
		{
			return;
		}

		// A touch-down within pixelMissPenalty pixels of a marked circle (distances compared
		// squared) starts a drag, with both ends of the line at the touch point; the far end then
		// follows the finger each frame.
		if (mouseDown && interactMode == InteractMode.ObjectsAquired &&
		    scene.itemsUI.combineFirstObject == null)
		{
			float sqrMagnitude; int idClosest;
			CSInteractableObject clickedTag = AcquireClosestObject(pressPosition, out sqrMagnitude, out idClosest);
			if (clickedTag != null && sqrMagnitude < scene.options.pixelMissPenalty * scene.options.pixelMissPenalty)
			{
				dragLine.SetVertexCount(2);
				dragLine.SetPosition(0,
				                     interactUICamera.ScreenToWorldPoint(pressPosition) +
				                     new Vector3(0.0f, 0.0f, 0.5f));
				dragLine.SetPosition(1,
				                     interactUICamera.ScreenToWorldPoint(pressPosition) +
				                     new Vector3(0.0f, 0.0f, 0.5f));
				dragObject = clickedTag;
				dragLine.gameObject.SetActive(true);
			}
		}

		// A tap with nothing marked collects all hits; a lone instant object interacts
		// immediately, otherwise instant objects are dropped and each remaining object gets circle
		// and label i. selectionPanel must contain a circle and a label child for every index
		// used.
		if (mouseUp && interactMode == InteractMode.Idle)
		{
			List<CSInteractableObject> aquired = GetAllHitsOnTouch(pressPosition);
			if (aquired.Count == 0)
			{
				return;
			}
			if (aquired.Count == 1 && aquired[0] is CSInstaInteractableObject)
			{
				StartCoroutine((aquired[0] as CSInstaInteractableObject).OnInteract(pressPosition));
				return;
			}
			aquired.RemoveAll(o => o is CSInstaInteractableObject);
			for (int i = 0; i < aquired.Count; ++i)
			{
				CSInteractableObject obj = aquired[i];
				GameObject tag;
				if (!scene.options.useBigSelectionCircle)
				{
					tag = selectionPanel.transform.FindChild("Sprite (Circle) " + i).gameObject;
				}
				else
				{
					tag = selectionPanel.transform.FindChild("BigSprite (Circle) " + i).gameObject;
				}
				TagAndLabel tagAndLabel = new TagAndLabel();
				tagAndLabel.tag = tag;
				tagAndLabel.label = selectionPanel.transform.FindChild("USelectedLabel" + i).gameObject;
				tagAndLabel.label.GetComponent<UILabel>().text = obj.friendlyName;
				acquiredObjects.Add(
					new KeyValuePair<CSInteractableObject, TagAndLabel>(obj, tagAndLabel));
				tag.SetActive(true);
				tagAndLabel.label.SetActive(true);
			}
			PositionTags();
			interactMode = InteractMode.ObjectsAquired;
		}
		else if (mouseUp && interactMode == InteractMode.ObjectsAquired)
		{
			float sqrMagnitude;
			int idClosest;
			CSInteractableObject clicked = AcquireClosestObject(pressPosition, out sqrMagnitude, out idClosest);
			//Check if this is the initial mouse up of a drag, and if so stop the selection process. Also dont re do selection if we've already done the first drag
			if (scene.itemsUI.combineFirstObject == null && dragObject != null &&
			    ((dragObject != clicked ||
			      (dragTouchDownPosition - pressPosition).magnitude > scene.options.pixelMissPenalty)))
			{
				List<CSInteractableObject> aquired = GetAllHitsOnTouch(pressPosition);
				aquired = aquired.FindAll(selection => !(selection is CSInstaInteractableObject));
				foreach (KeyValuePair<CSInteractableObject, TagAndLabel> pair in acquiredObjects)
				{
					pair.Value.tag.gameObject.SetActive(false);
					pair.Value.label.gameObject.SetActive(false);
				}
				acquiredObjects.Clear();
				// The dragged object cannot be its own partner; if no other object was hit, the
				// selection is reset entirely.
				aquired.RemoveAll(obj => obj == dragObject);
				if (aquired.Count == 0)
				{
					interactMode = InteractMode.Idle;
					dragObject = null;
					dragLine.gameObject.SetActive(false);
					return;
				}

				for (int i = 0; i < aquired.Count; ++i)
				{
					CSInteractableObject obj = aquired[i];
					GameObject tag;
					if (!scene.options.useBigSelectionCircle)
					{
						tag = selectionPanel.transform.FindChild("Sprite (Circle) " + i).gameObject;
					}
					else
					{
						tag = selectionPanel.transform.FindChild("BigSprite (Circle) " + i).gameObject;
					}
					TagAndLabel tagAndLabel = new TagAndLabel();
					tagAndLabel.tag = tag;
					GameObject label = selectionPanel.transform.FindChild("USelectedLabel" + i).gameObject;
					tagAndLabel.label = label;
					label.GetComponent<UILabel>().text = dragObject.friendlyName +"\nwith\n"+ obj.friendlyName;
					acquiredObjects.Add(
						new KeyValuePair<CSInteractableObject, TagAndLabel>(obj, tagAndLabel));
					tag.SetActive(true);
					label.SetActive(true);
				}

				// Mode stays ObjectsAquired with the new partner circles shown; because
				// combineFirstObject is now set, the next release skips this branch and goes to
				// the else branch.
				scene.itemsUI.combineFirstObject = dragObject;
				scene.itemsUI.combineSelected = true;
				scene.itemsUI.UpdateItems();
				PositionTags();
				interactMode = InteractMode.ObjectsAquired;
			}
			else
			{
				interactMode = InteractMode.Idle;
				// A non-null result means AcquireClosestObject found an index, so idClosest is
				// valid here.
				if (clicked != null && sqrMagnitude < scene.options.pixelMissPenalty * scene.options.pixelMissPenalty)
				{
					StartCoroutine(acquiredObjects[idClosest].Key.OnInteract(pressPosition));
				}
				else
				{
					// A release away from every circle cancels the pending combine in the items
					// UI.
					dragObject = null;
					scene.itemsUI.combineFirstObject = null;
					scene.itemsUI.combineSelected = false;
				}

				for (int i = 0; i < acquiredObjects.Count; ++i)
				{
					acquiredObjects[i].Value.tag.gameObject.SetActive(false);
					acquiredObjects[i].Value.label.gameObject.SetActive(false);
				}
				acquiredObjects.Clear();
			}
		}
		// Every release ends the drag line; after a combine, the first object remains reachable
		// through itemsUI.combineFirstObject.
		if (mouseUp)
		{
			dragLine.gameObject.SetActive(false);
			dragObject = null;
		}
	}

	/// <summary>
	/// Casts one ray at the touch point and one every six degrees on a circle of radius 0.4 ×
	/// pixelMissPenalty pixels, so that small objects near the finger are still found; with a
	/// penalty of 50 the circle radius is 20 pixels. Results keep discovery order, centre hit
	/// first, without duplicates.
	/// </summary>
	private List<CSInteractableObject> GetAllHitsOnTouch(Vector3 touchPosition)
	{
		List<CSInteractableObject> aquired = new List<CSInteractableObject>();
		AddHitOnTouch(touchPosition, aquired);

		float length = scene.options.pixelMissPenalty * 0.4f;
		for (float angle = 0; angle < Mathf.PI * 2; angle += (Mathf.PI / 30))
		{
			Vector3 offset = new Vector3(Mathf.Cos(angle) * length, Mathf.Sin(angle) * length, 0.0f);
			AddHitOnTouch(touchPosition + offset, aquired);
		}
		return aquired;
	}

	/// <summary>
	/// Only the nearest collider on each ray counts, so an object fully behind another is not found
	/// by that ray. An object is dropped only when it is a CSInteractableObjectEx with a non-empty
	/// sector that matches none of the culling sectors.
	/// </summary>
	private void AddHitOnTouch(Vector3 touchPosition, List<CSInteractableObject> list)
	{
		RaycastHit hit;
		Ray ray = mainCamera.ScreenPointToRay(touchPosition);
		if (!Physics.Raycast(ray, out hit, float.PositiveInfinity, ~ignoreRaycastLayer))
		{
			return;
		}
		CSInteractableObject interactable = hit.collider.GetComponent<CSInteractableObject>();
		if (interactable != null && !list.Contains(interactable))
		{
			CSInteractableObjectEx ex = interactable as CSInteractableObjectEx;
			if (ex != null && !string.IsNullOrEmpty(ex.sector) && sectors != null)
			{
				bool valid = false;
				for (int i = 0; i < sectors.Length; i++)
				{
					if (sectors[i] == ex.sector)
					{
						valid = true;
						break;
					}
				}
				if (!valid)
				{
					return;
				}
			}
			list.Add(interactable);
		}
	}

	/// <summary>
	/// Projects each marked circle through the UI camera and keeps the smallest squared screen
	/// distance to the touch. An empty list returns null, index -1 and infinity; callers compare
	/// the result against pixelMissPenalty squared.
	/// </summary>
	private CSInteractableObject AcquireClosestObject(Vector3 touchPosition, out float sqrMagnitude, out int closestId)
	{
		closestId = -1;
		sqrMagnitude = Mathf.Infinity;
		for (int i = 0; i < acquiredObjects.Count; ++i)
		{
			KeyValuePair<CSInteractableObject, TagAndLabel> pair = acquiredObjects[i];
			Vector3 tagScreen = interactUICamera.WorldToScreenPoint(pair.Value.tag.transform.position);
			float dist = (tagScreen - touchPosition).sqrMagnitude;
			if (dist < sqrMagnitude)
			{
				closestId = i;
				sqrMagnitude = dist;
			}
		}
		if (closestId < 0)
		{
			return null;
		}
		return acquiredObjects[closestId].Key;
	}

	/// <summary>
	/// Maps each object's tag point from world space to the screen through the main camera, then
	/// into UI space through interactUICamera. Z is zeroed in both world and local space so tags
	/// sit on the panel plane, and labels sit to the right by an offset divided by screen width.
	/// </summary>
	private void PositionTags()
	{
		for (int i = 0; i < acquiredObjects.Count; ++i)
		{
			CSInteractableObject obj = acquiredObjects[i].Key;
			TagAndLabel tagAndLabel = acquiredObjects[i].Value;
			GameObject tag = tagAndLabel.tag;
			GameObject label = tagAndLabel.label;
			Vector3 pos = mainCamera.WorldToScreenPoint(GetObjectTagPosition(obj));
			Vector3 wP = interactUICamera.ScreenToWorldPoint(pos);
			wP.z = 0;
			tag.transform.position = wP;
			Vector3 pTag = tag.transform.localPosition;
			pTag.z = 0;
			tag.transform.localPosition = pTag;
			if (!scene.options.useBigSelectionCircle)
			{
				label.transform.position = wP + new Vector3(95 / (float) Screen.width, 0.0f, 0.0f);
			}
			else
			{
				label.transform.position = wP + new Vector3(166.25f / Screen.width, 0.0f, 0.0f);
			}
			pTag = label.transform.localPosition;
			pTag.z = 0;
			label.transform.localPosition = pTag;
		}
		// The dragged-marker follows the pending combine object, or else the object being dragged,
		// and is hidden when there is neither.
		Transform label_ZSelectedDragged = selectionPanel.transform.FindChild("ZSelectedDragged");
		CSInteractableObject combineObject = scene.itemsUI.combineFirstObject;
		if (combineObject == null)
		{
			combineObject = dragObject;
		}
		if (combineObject)
		{
			Vector3 pos = mainCamera.WorldToScreenPoint(GetObjectTagPosition(combineObject));
			Vector3 wP = interactUICamera.ScreenToWorldPoint(pos);
			wP.z = 0;
			label_ZSelectedDragged.position = wP;
			Vector3 pTag = label_ZSelectedDragged.transform.localPosition;
			pTag.z = 0;
			label_ZSelectedDragged.localPosition = pTag;
			label_ZSelectedDragged.gameObject.SetActive(true);
		}
		else
		{
			label_ZSelectedDragged.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The anchor point is chosen in this order: a child named Pivot, the centre of a box collider,
	/// the centre of a capsule collider, and finally the object's own position.
	/// </summary>
	private Vector3 GetObjectTagPosition(CSInteractableObject obj)
	{
		Vector3 pos;
		Transform pivot = obj.transform.FindChild("Pivot");
		if (pivot != null)
		{
			pos = pivot.position;
		}
		else
		{
			BoxCollider collider = obj.GetComponent<BoxCollider>();
			if (collider != null)
			{
				pos = obj.transform.TransformPoint(collider.center);
			}
			else
			{
				CapsuleCollider capsuleCollider = obj.GetComponent<CapsuleCollider>();
				if (capsuleCollider != null)
				{
					pos = obj.transform.TransformPoint(capsuleCollider.center);
				}
				else
				{
					pos = obj.transform.position;
				}
			}
		}
		return pos;
	}

	public CSInteractableActions lastAction
	{
		get { return actionStore; }
	}

	/// <summary>
	/// A caller can yield on the returned Coroutine and then read lastAction, which remains None if
	/// the menu closed without a button press.
	/// </summary>
	public Coroutine GetAction(CSInteractableActions availableActions, Vector3 screenPoint)
	{
		return StartCoroutine(GetActionCoroutine(availableActions, screenPoint));
	}

	/// <summary>
	/// Setting the mode to Idle ends the menu coroutine's wait loop; a click from any object not in
	/// buttons throws.
	/// </summary>
	private void OnButtonClicked(GameObject which)
	{
		foreach (KeyValuePair<CSInteractableActions, UIButton> button in buttons)
		{
			if (button.Value.gameObject == which)
			{
				print("Button");
				actionStore = button.Key;
				interactMode = InteractMode.Idle;
				return;
			}
		}
		throw new System.Exception("Unknown");
	}

	/// <summary>
	/// Shows the available actions' buttons evenly spaced on a 40-unit circle, starting at angle
	/// zero; with three actions they sit at 0, 120 and 240 degrees, so the count from
	/// GetNumberOfActions must equal the number of shown buttons for even spacing.
	/// </summary>
	private IEnumerator GetActionCoroutine(CSInteractableActions availableActions, Vector3 screenPoint)
	{
		interactMode = InteractMode.InteractMenu;
		actionStore = CSInteractableActions.None;

		screenPoint.z = 0;
		panel.transform.position = interactUICamera.ScreenToWorldPoint(screenPoint);

		panel.gameObject.SetActive(true);
		int nActions = CSInteractableObject.GetNumberOfActions(availableActions);
		int iAction = 0;
		float radius = 40; /* pixels */

		foreach (KeyValuePair<CSInteractableActions, UIButton> pair in buttons)
		{
			if ((pair.Key & availableActions) == 0)
			{
				pair.Value.gameObject.SetActive(false);
				continue;
			}
			pair.Value.gameObject.SetActive(true);

			pair.Value.transform.localPosition = new Vector3(
				radius * Mathf.Cos(Mathf.PI * 2 * iAction / nActions),
				radius * Mathf.Sin(Mathf.PI * 2 * iAction / nActions), 0);

			pair.Value.GetComponent<UIButtonOffset>().Reposition();

			++iAction;
		}

		float actualScale = 0;
		float time = 0;
		panel.transform.localRotation = Quaternion.identity;
		// The panel starts turned 30 degrees about z and turns back by 150 degrees per second
		// while it grows over 0.2 seconds, so it ends upright at baseScale.
		panel.transform.Rotate(Vector3.back * -30.0f);

		
		float localActualScale = baseScale;
		if(localActualScale > baseScale)
		{
			localActualScale = baseScale;
		}
		while (interactMode == InteractMode.InteractMenu)
		{
			if (time < 0.2f)
			{
				time += Time.deltaTime;
				actualScale = Mathf.MoveTowards(actualScale, localActualScale, localActualScale * Time.deltaTime / 0.2f);
				panel.transform.localScale = new Vector3(actualScale, actualScale, actualScale);
				panel.transform.Rotate(Vector3.back * (Time.deltaTime * 30.0f / 0.2f));
			}

			yield return null;
			// Checked after the yield, so any release on a later frame closes the menu; a button
			// click that runs first has already stored its action.
			if (Input.GetMouseButtonUp(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended))
			{
				interactMode = InteractMode.Idle;
			}
		}

		time = 0.1f;

		// Shrinks to zero in about 0.1 seconds while spinning a further 30 degrees, then hides the
		// panel.
		while(actualScale > 0)
		{
			actualScale = Mathf.MoveTowards(actualScale, 0.0f, localActualScale * Time.deltaTime / 0.1f);
			panel.transform.localScale = new Vector3(actualScale, actualScale, actualScale);
			panel.transform.Rotate(Vector3.back * (Time.deltaTime * 30.0f / 0.1f));
			yield return null;
		}

		panel.gameObject.SetActive(false);
		yield return null;
		yield break;
	}

	/// <summary>
	/// Holds references only, so copies of this struct share the same circle and label GameObjects.
	/// </summary>
	private struct TagAndLabel
	{
		public GameObject tag;
		public GameObject label;
	}
}
