/*
 * Base behaviour for clickable scene objects. Subclasses report their actions as
 * CSInteractableActions flags and run each action as a coroutine. OnInteract picks the action from
 * the item bar's current mode, the selected item or a menu from CSInteractUI. The scene, UI and
 * character references are cached in Start and used by every later call, so Start (or LoadData,
 * which calls it) must run first. Fields marked with StateVariableAttribute are saved to and
 * restored from the scene state as strings. Each interaction takes the character's control for its
 * whole run and hands it back on each branch that ends it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System;

[RequireComponent(typeof(Collider))]
public abstract class CSInteractableObject : MonoBehaviour
{
    protected CSScene scene;
    protected CSInteractUI interactUI;
    protected CSItemsUI itemUI;
    protected CSConversationsUI conversationUI;
    protected CSCharacterController mainCharacter;

    public abstract CSInteractableActions GetAvailableActions();
    /// <summary>
    /// The second argument is the other participant: the stored first combine object or the clicked
    /// object for CombineWith, the selected CSItem for UseWith, or null for the actions that
    /// OnInteract starts on this object alone.
    /// </summary>
    public abstract System.Collections.IEnumerator PerformAction(CSInteractableActions action, object other);

    /// <summary>
    /// Caches the component on the object tagged "Scene" and the UI and character references it
    /// holds. Later methods read these fields instead of looking them up again.
    /// </summary>
    public virtual void Start()
    {
        scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
        mainCharacter = scene.mainCharacter;
        interactUI = scene.interactUI;
        conversationUI = scene.conversationUI;
        itemUI = scene.itemsUI;
    }

    public string friendlyName
    {
        get
        {
            return name;
        }
    }

    public virtual void LoadData()
    {
        // SceneTransition can reach objects whose Start has not run yet, such as inactive ones, so
        // the references are filled in here before the scene state is read.
        if (scene == null)
            Start();

        Type T = GetType();
        foreach (FieldInfo fieldInfo in T.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
        {
            if (fieldInfo.IsDefined(typeof(StateVariableAttribute), false))
            {
                // Keys have the form sceneName@objectName:fieldName. For example, scene "Lab",
                // object "Door" and field "isOpen" give "Lab@Door:isOpen". SaveData builds the
                // same key, so renaming the object or the field loses values saved earlier.
                StringBuilder key = new StringBuilder();
                key.Append(scene.sceneName);
                key.Append("@");
                key.Append(name);
                key.Append(":");
                key.Append(fieldInfo.Name);
                print("Loading value " + key.ToString());
                string sval = scene.state.Get(key.ToString());
                // A missing key leaves the field at its current value.
                if (sval == null) continue;
                Type ftype = fieldInfo.FieldType;
                // Only string, int, float, enum and bool fields are handled. A Parse call throws
                // on text that does not match the field type, and any other field type throws.
                if (ftype == typeof(string))
                    fieldInfo.SetValue(this, sval);
                else if (ftype == typeof(int))
                    fieldInfo.SetValue(this, int.Parse(sval));
                else if (ftype == typeof(float))
                    fieldInfo.SetValue(this, float.Parse(sval));
                else if (ftype.IsEnum)
                {
                    Enum e = (Enum) Enum.Parse(ftype, sval);
                    fieldInfo.SetValue(this, e);
                }
                else if (ftype == typeof(bool))
                    fieldInfo.SetValue(this, bool.Parse(sval));
                else
                    throw new Exception("Cannot Parse " + key.ToString() + ", unrecognised type");
            }
        }
    }

    /// <summary>
    /// The counterpart of LoadData: each marked field is stored through ToString, and the matching
    /// Parse in LoadData reads that text back (true becomes "True", an enum becomes its member
    /// name). Unlike LoadData it does not call Start, so scene must already be set.
    /// </summary>
    public virtual void SaveData()
    {
        print("Save data called " + name);
        Type T = GetType();
        foreach (FieldInfo fieldInfo in T.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
        {
            if (fieldInfo.IsDefined(typeof(StateVariableAttribute), false))
            {
                StringBuilder key = new StringBuilder();
                key.Append(scene.sceneName);
                key.Append("@");
                key.Append(name);
                key.Append(":");
                key.Append(fieldInfo.Name);
                print("Setting value: " + key.ToString());
                scene.state.Set(key.ToString(), fieldInfo.GetValue(this).ToString());
            }
        }
    }

    /// <summary>
    /// Counts the set flags other than Inspect and Hint with a bit-parallel population count.
    /// Example: for 0b1011 the pair step gives 0b0110 (pair counts 1 and 2), the nibble step gives
    /// 3, and multiplying by 0x01010101 then shifting right by 24 returns 3.
    /// </summary>
    public static int GetNumberOfActions(CSInteractableActions actions)
    {
        int _v = (int)actions;
        _v = _v & ~((int)CSInteractableActions.Inspect | (int)CSInteractableActions.Hint);
        _v = _v - ((_v >> 1) & 0x55555555);
        _v = (_v & 0x33333333) + ((_v >> 2) & 0x33333333);
        return (((_v + (_v >> 4)) & 0xF0F0F0F) * 0x1010101) >> 24;
    }

    /// <summary>
    /// Coroutine run when this object is clicked. If something else holds the character, the click
    /// is ignored. Otherwise the checks run in this order: combine mode, inspect mode, hint mode, a
    /// selected inventory item, then the object's own actions.
    /// </summary>
    public System.Collections.IEnumerator OnInteract(Vector3 screenPoint)
    {
        print("Event on object: " + gameObject.name);
        if (mainCharacter.TryAllocateControl())
        {
            CSInteractableActions availableActions = GetAvailableActions();
            // Combining takes two clicks. The first click stores this object and gives control
            // back. The second click runs CombineWith on this object if it supports it, otherwise
            // on the stored first object with this one as its partner, otherwise plays
            // "UnknownCombine".
            if (itemUI.combineSelected)
            {
                if (itemUI.combineFirstObject == null)
                {
                    print("Combine first set");
                    itemUI.combineFirstObject = this;
                    mainCharacter.DeallocateControl();
                    yield return null;
                    yield break;
                }
                else
                {
                    print("Performing combine action");
                    if ((availableActions & CSInteractableActions.CombineWith) == 0)
                    {
                        if ((itemUI.combineFirstObject.GetAvailableActions() & CSInteractableActions.CombineWith) != 0)
                        {
                            yield return itemUI.combineFirstObject.StartCoroutine(itemUI.combineFirstObject.PerformAction(CSInteractableActions.CombineWith, this));
                        }
                        else
                        {
                            yield return conversationUI.Play("UnknownCombine", gameObject);
                        }
                    }
                    else
                    {
                        yield return StartCoroutine(PerformAction(CSInteractableActions.CombineWith, itemUI.combineFirstObject));
                    }
                    // Clearing the stored object and deselecting ends combine mode, so the next
                    // click starts fresh.
                    itemUI.combineFirstObject = null;
                    itemUI.DeselectCurrent();
                    mainCharacter.DeallocateControl();
                    yield return null;
                    yield break;
                }
            }
            else if (itemUI.inspectSelected)
            {
                // Inspect mode and hint mode each run the flagged action, or play a generic
                // conversation ("Unknown" or "DefaultHint") if the flag is missing. Both then
                // leave the mode and return control.
                if ((availableActions & CSInteractableActions.Inspect) !=0)
                    yield return StartCoroutine(PerformAction(CSInteractableActions.Inspect, null));
                else
                {
                    yield return conversationUI.Play("Unknown", gameObject);
                }

                itemUI.DeselectCurrent();
                mainCharacter.DeallocateControl();
                yield return null;
                yield break;
            }
            else if (itemUI.hintSelected)
            {
                if ((availableActions & CSInteractableActions.Hint) != 0)
                    yield return StartCoroutine(PerformAction(CSInteractableActions.Hint, null));
                else
                {
                    yield return conversationUI.Play("DefaultHint", gameObject);
                }

                itemUI.DeselectCurrent();
                mainCharacter.DeallocateControl();
                yield return null;
                yield break;
            }

            // With an item selected, the click means using that item on this object. If the object
            // lacks UseWith, the item is deselected before "Unknown" plays.
            CSItem selectedItem = itemUI.selectedItemObject;
            if (selectedItem != null)
            {
                if((availableActions & CSInteractableActions.UseWith) != 0)
                {
                    yield return StartCoroutine(PerformAction(CSInteractableActions.UseWith, selectedItem));
                    itemUI.DeselectCurrent();
                    mainCharacter.DeallocateControl();
                    yield return null;
                    yield break;
                }
                else
                {
                    itemUI.DeselectCurrent();
                    yield return conversationUI.Play("Unknown", gameObject);
                    mainCharacter.DeallocateControl();
                    yield return null;
                    yield break;
                }
            }

            // Inspect and Hint are not counted, so an object whose only flags are those two does
            // nothing on a plain click.
            int numActions = GetNumberOfActions(availableActions);            
            if (numActions == 0)
            {
                mainCharacter.DeallocateControl();
                yield return null;
                yield break;
            }
            if (numActions == 1)
            {
                // With exactly one choice the action runs without a menu. Masking out Inspect and
                // Hint leaves that single flag, so X|Inspect becomes X.
                yield return StartCoroutine(PerformAction(availableActions & ~(CSInteractableActions.Hint | CSInteractableActions.Inspect), null));
                mainCharacter.DeallocateControl();
                yield return null;
                yield break;
            }

            // The menu coroutine finishes before lastAction is read. A value of 0 means nothing
            // was chosen.
            yield return interactUI.GetAction(availableActions, screenPoint);
            CSInteractableActions action = interactUI.lastAction;
            print("Action:" + action.ToString());
            if(action == 0)
            {
                mainCharacter.DeallocateControl();
                yield return null;
                yield break;
            }
            else if(action == CSInteractableActions.CombineWith)
            {
                // Choosing CombineWith from the menu only starts combine mode with this object as
                // the first one; the combine itself happens on the next click.
                itemUI.SelectCombineWith(this);
                mainCharacter.DeallocateControl();
                yield return null;
                yield break;
            }
            else
            {
                yield return StartCoroutine(PerformAction(action, null));
                mainCharacter.DeallocateControl();
                yield return null;
                yield break;
            }
        }
        else
        {
            print("Something else controlling character");
        }
    }
}
