/*
 * Settings for one camera framing: target, distance, angle, height offset, navigator.
 */
using UnityEngine;

public class CSCameraFollow {
	public GameObject target;
	public float distance;
	public CSCameraWaypointNavigator navigator = null;
	public float angle = 0.5235f;
	public float yOffset = 1f;
}
