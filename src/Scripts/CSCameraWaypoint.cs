using UnityEngine;

[AddComponentMenu("Crazy Scientist/Camera Waypoint")]
public class CSCameraWaypoint : MonoBehaviour
{
	public Transform cameraLocation;

	//interest weight
	public float weight = 1;

	void Start () 
	{
	
	}

	/// <summary>
	/// Draws a frustum at cameraLocation aimed at this waypoint. cameraLocation must be assigned.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow; //cameras are yellow!
		float fieldOfView = 60; //field of view in degrees
		float distance = 5; //far plane distance
		float near = .1f;
		// Restored afterwards so later gizmos are not drawn in this transform.
		Matrix4x4 temp = Gizmos.matrix;
		Gizmos.matrix = Matrix4x4.TRS(cameraLocation.position,  Quaternion.LookRotation(transform.position-cameraLocation.position), Vector3.one);
		Gizmos.DrawFrustum(Vector3.zero, fieldOfView, distance, near, 4/3F);
		Gizmos.matrix = temp;
	}
}
