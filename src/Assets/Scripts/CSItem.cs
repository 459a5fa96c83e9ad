/*
 * Base for inventory items; subclasses implement PerformAction as a coroutine. UseWith, Inspect
 * and Hint each start that action on the scene's coroutine runner through PerformActionWrap.
 */
using System.Collections;

public abstract class CSItem
{
    string _name;

    public CSItem(string name)
    {
        _name = name;
    }

    public string name
    {
        get
        {
            return _name;
        }
    }

    public abstract IEnumerator PerformAction(CSScene scene, CSInteractableActions action, CSItem other);

    /// <summary>
    /// If the character's control is already taken, the action is skipped without notice. Otherwise
    /// the item selection is cleared and control returned after the action ends.
    /// </summary>
    IEnumerator PerformActionWrap(CSScene scene, CSInteractableActions action, CSItem other)
    {
        if (scene.mainCharacter.TryAllocateControl())
        {
            yield return scene.StartCoroutine(PerformAction(scene, action, other));
            scene.itemsUI.DeselectCurrent();
            scene.mainCharacter.DeallocateControl();
            yield return null;
        }
    }

    public void UseWith(CSScene scene, CSItem other)
    {
        scene.StartCoroutine(PerformActionWrap(scene, CSInteractableActions.UseWith, other));
    }

    public void Inspect(CSScene scene)
    {
        scene.StartCoroutine(PerformActionWrap(scene, CSInteractableActions.Inspect, null));
    }

    public void Hint(CSScene scene)
    {
        scene.StartCoroutine(PerformActionWrap(scene, CSInteractableActions.Hint, null));
    }
}
