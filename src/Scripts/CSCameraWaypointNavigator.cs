using UnityEngine;

public class CSCameraWaypointNavigator : MonoBehaviour
{

	//camera waypoints we can manipulate
	public CSCameraWaypoint[] waypoints;


	/**
	 * Calculates a blended camera direction given the current position
	 **/
	public Vector3 GetAtPosition (Vector3 position)
	{
		float totalweight = 0;
		Vector3 result = Vector3.zero;

		for (int i = 0; i < waypoints.Length; i++) {
			//calculate distance
			Vector3 waypoint = waypoints [i].transform.position;
			Vector3 dif = position - waypoint;

			// Weight falls with squared distance. For example, 2 units away with weight 1 gives
			// 0.25. A position exactly on a waypoint divides by zero.
			float weight = 1 / dif.sqrMagnitude * waypoints [i].weight;

			totalweight += weight;
			result += weight * (waypoints[i].cameraLocation.position - waypoint).normalized;
		}

		// The result is a unit direction, or zero when there are no waypoints.
		return result.normalized;
	}
}
