/*
 * Makes a collider a place to walk to. On MoveTo it casts a ray from the main camera through the
 * mouse. For each navigator whose name equals selectedNavigatorName, it finds the connection
 * closest to the hit point and yields the main character's MoveToEx toward it. SwitchToNavigator
 * changes that name and the UI's culling sector together, and any other action plays the "Unknown"
 * conversation.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider))]
public class MoveToInteractEx : CSInstaInteractableObject
{
    public CSWaypointNavigator[] navigators;
    public string selectedNavigatorName;

    public override CSInteractableActions GetAvailableActions()
    {
        return CSInteractableActions.MoveTo;
    }

    public void SwitchToNavigator(string name)
    {
        selectedNavigatorName = name;
        scene.interactUI.SetCullingSector(name);
    }

    public override IEnumerator PerformAction(CSInteractableActions action, object other)
    {
        if (action == CSInteractableActions.MoveTo)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // A ray that hits nothing ends the action without moving anyone.
            if (!Physics.Raycast(ray, out hit))
                yield break;
            foreach (CSWaypointNavigator navigator in navigators)
            {
                if (navigator.name != selectedNavigatorName)
                    continue;
                CSWaypoint second;
                Vector3 point;
                CSWaypoint end = navigator.FindClosestConnection(hit.point, out second, out point);
                if (end != null)
                    yield return mainCharacter.MoveToEx(end, point);
            }
        }
        else
        {
            yield return conversationUI.Play("Unknown", gameObject);
        }
    }
}
