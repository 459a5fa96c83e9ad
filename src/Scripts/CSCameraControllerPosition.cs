/*
 * Puts a following camera distance units from a point yOffset above the target. The direction is
 * the navigator's direction there, or straight back without a navigator, flattened and then raised
 * by angle in radians. The camera then turns to face that point.
 */
using UnityEngine;

public partial class CSCameraController
{
	void CalcPositionAndOrientation(CSCameraFollow follow, out Vector3 position, out Quaternion rotation)
	{
		Vector3 lookAt = follow.target.transform.position + new Vector3(0, follow.yOffset, 0);
		Vector3 direction = follow.navigator != null ? follow.navigator.GetAtPosition(follow.target.transform.position) : Vector3.back;
		direction.y = 0;
		direction = direction.normalized * Mathf.Cos(follow.angle) + Vector3.up * Mathf.Sin(follow.angle);
		position = lookAt + direction * follow.distance;
		rotation = Quaternion.LookRotation(lookAt - position);
	}
}
