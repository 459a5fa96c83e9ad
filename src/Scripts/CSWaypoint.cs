/*
 * Node in a waypoint graph that belongs to one navigator. At Start, when bothWay is set, each
 * non-null connection without a link back gets this waypoint appended, so links become two-way.
 * Gizmos draw a flat box with lines to each connection, green normally and blue when selected.
 */
using System;
using UnityEngine;

[AddComponentMenu("Crazy Scientist/Waypoint")]
public class CSWaypoint : MonoBehaviour
{

	private CSWaypointNavigator navigator;

	public bool bothWay = true;
	public float size = 0.5f;
	public bool waypointEnabled = true;
	public float maxAngle = 95;

	public CSWaypoint[] connections = new CSWaypoint[0];

	/// <summary>
	/// Throws when a navigator is already set, so a waypoint can belong to only one graph.
	/// </summary>
	public void SetNavigatorInternal(CSWaypointNavigator navigator)
	{
		if (this.navigator != null)
			throw new System.InvalidOperationException("Cannot assign new navigator, only one navigator per waypoint");
		this.navigator = navigator;
	}
	public CSWaypointNavigator waypointNavigator
	{ 
		get
		{
			return navigator;
		}
	}


	void Start ()
	{
		if (bothWay)
		{
			for (int i=0;i<connections.Length;i++)
			{
				CSWaypoint other = connections[i];
				if (other == null) continue;
				bool found = false;
				for (int j=0;j<other.connections.Length;j++)
				{
					if (other.connections[j] == this)
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					// The array grows by one for each missing back-link.
					Array.Resize(ref other.connections, other.connections.Length+1);
					other.connections[other.connections.Length-1] = this;
				}
			}
		}
	}


	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(transform.position, new Vector3(size,0.1f,size));
		for (int i=0;i<connections.Length;i++)
		{
			Gizmos.DrawLine(transform.position, connections[i].transform.position);
		}
	}
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(transform.position, new Vector3(size,0.1f,size));
		for (int i=0;i<connections.Length;i++)
		{
			Gizmos.DrawLine(transform.position, connections[i].transform.position);
		}
	}
}
