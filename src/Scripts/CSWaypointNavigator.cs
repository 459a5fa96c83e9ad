using System;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Crazy Scientist/Waypoint Navigator")]
public class CSWaypointNavigator : MonoBehaviour 
{
	public CSWaypoint[] baseWaypoints;
	public bool childrenBaseWaypoints = true;

	//our waypoints
	List<CSWaypoint> waypoints = new List<CSWaypoint>();


	public List<CSWaypoint> GetWaypoints()
	{
		return waypoints;
	}

	#region Setup

	/// <summary>
	/// Depth-first walk over connections. The Contains check stops cycles and mutual links from
	/// recursing forever, and keeps this navigator from assigning itself twice.
	/// </summary>
	void addWaypointLinks(CSWaypoint wp)
	{
		if (wp == null || waypoints.Contains(wp)) return;

		wp.SetNavigatorInternal(this);
		waypoints.Add(wp);
		for (int i=0;i<wp.connections.Length;i++)
		{
			addWaypointLinks(wp.connections[i]);
		}
	}

	/// <summary>
	/// Children are added first, then baseWaypoints. Anything reachable from either joins this
	/// navigator.
	/// </summary>
	void Start ()
	{

		if (childrenBaseWaypoints)
		{
			CSWaypoint[] cwaypoints = GetComponentsInChildren<CSWaypoint>();
			foreach (CSWaypoint wp in cwaypoints)
			{
				addWaypointLinks(wp);
			}
		}

		for (int i=0;i<baseWaypoints.Length;i++)
		{
			addWaypointLinks(baseWaypoints[i]);
		}

		print ("Generated waypoint mesh with "+waypoints.Count+" points.");
	}

	#endregion

	#region Pathfinding

	void AddToHeap(List<WaypointWithTag> list, WaypointWithTag wp)
	{
		//quick bin search
		int index = list.BinarySearch (wp);
		// A negative result is the complement of the insertion index. Insertion keeps the list
		// sorted with the lowest distance at the end.
		if (index < 0) index = ~index; //get the actual index
		list.Insert (index, wp);
	}

	//build a shortest path
	public List<CSWaypoint> FindBestPath(CSWaypoint start, CSWaypoint end)
	{
		// Expands waypoints in order of accumulated distance. Returns the path from start to end
		// inclusive, or [start] when start equals end, or null when end is unreachable. Only
		// neighbours are checked for waypointEnabled.
		if (!end.waypointEnabled)
			throw new System.Exception("Cannot find path to disabled waypoint");

		List<WaypointWithTag> unvisited = new List<WaypointWithTag> (10);
		List<WaypointWithTag> visited = new List<WaypointWithTag> (10);

		WaypointWithTag startr = new WaypointWithTag ();
		startr.distance = 0;
		startr.hDistance = (end.transform.position - start.transform.position).magnitude;
		startr.previous = null;
		startr.waypoint = start;

		unvisited.Add (startr);
		
		//main algorithm loop
		while (unvisited.Count > 0)
		{
			// The last element has the lowest distance because CompareTo sorts in descending
			// order.
			WaypointWithTag next = unvisited[unvisited.Count-1]; //pop the one with the lowest distance
			unvisited.RemoveAt(unvisited.Count-1);


			if (next.waypoint == end)
			{//found path -> reconstruct
				List<CSWaypoint> list = new List<CSWaypoint>();
				while (next != null)
				{
					list.Add(next.waypoint);
					next = next.previous;
				}
				list.Reverse();
				return list; //done successfully!
			}

			// A waypoint that was already expanded can be queued again as a neighbour. This check
			// keeps each one expanded only once.
			if (visited.Exists(v => v.waypoint == next.waypoint)) continue; //already visited

			visited.Add(next);

			CSWaypoint[] connections = next.waypoint.connections;
			for (int i=0;i<connections.Length;i++)
			{
				CSWaypoint neighbour = connections[i];
				if (neighbour == null || !neighbour.waypointEnabled) continue; //no go!

				float dist = (neighbour.transform.position - next.waypoint.transform.position).magnitude;
			
				//find this waypoint in the current list
				WaypointWithTag p = unvisited.Find((WaypointWithTag obj)=>{return obj.waypoint == neighbour;});

				if (p != null)
				{
					//already have an estimate here
					//check if new path is better
					if (p.distance > (next.distance + dist))
					{
						// Removed and reinserted because its sort position depends on distance.
						unvisited.Remove(p); //force recalc!
						p.previous = next;
						p.distance = (next.distance + dist);
						p.hDistance = p.distance + (next.waypoint.transform.position - end.transform.position).magnitude;
						AddToHeap(unvisited, p);
					}
				}
				else
				{
					//no estimate -> make estimate
					p = new WaypointWithTag();
					p.waypoint = neighbour;
					p.previous = next;
					p.distance = (next.distance + dist);
					p.hDistance = p.distance + (next.waypoint.transform.position - end.transform.position).magnitude;
					AddToHeap(unvisited, p);
				}

			}
		}

		//no path :(
		return null;
	}

	public List<CSWaypoint> FindBestPath(CSWaypoint start, CSWaypoint[] ends)
	{

		return null;
	}

	public List<CSWaypoint> FindBestPath(CSWaypoint start, Vector3 position, float radius)
	{
		return null;
	}



	#endregion

	#region Querying

	public CSWaypoint FindClosestWaypoint(Vector3 position)
	{
		return FindClosestWaypointOnPath(position, waypoints);
	}

	public static CSWaypoint FindClosestWaypointOnPath(Vector3 position, List<CSWaypoint> path)
	{
		// Squared distances keep the same ordering without a square root. Returns null only for an
		// empty list.
		if (path.Count == 0) return null;

		CSWaypoint best = path [0];
		float bdist = path [0].waypointEnabled ? (path [0].transform.position - position).sqrMagnitude : float.MaxValue;

		for (int i=1;i<path.Count;i++)
		{
			CSWaypoint test = path[i];
			if (!test.waypointEnabled) continue;

			float dist = (test.transform.position - position ).sqrMagnitude;
			if (dist < bdist)
			{
				bdist = dist;
				best = test;
			}
		}

		return best;
	}

	/// <summary>
	/// Returns the parameter t of p's projection onto line AB and sets r to that point. A t in 0..1
	/// lies on the segment. For example, A(0,0), B(4,0), p(1,3) give 4/16 = 0.25 and r = (1,0). A
	/// equal to B divides zero by zero.
	/// </summary>
	public static float ClosestPointOnLine(Vector2 A, Vector2 B, Vector2 p, out Vector2 r)
	{
		Vector2 AP = p - A;       //Vector from A to P   
		Vector2 AB = B - A;       //Vector from A to B  
		
		float magnitudeAB = AB.sqrMagnitude;     //Magnitude of AB vector (it's length squared)     
		float ABAPproduct = Vector2.Dot(AP, AB);    //The DOT product of a_to_p and a_to_b     
		
		float distance = ABAPproduct / magnitudeAB; //The normalized "distance" from a to your closest point  

		r = A + distance * AB;

		return distance;     
	}

	/// <summary>
	/// Projects onto the ground plane by dropping y.
	/// </summary>
	public static Vector2 ToVec2Proj(Vector3 v)
	{
		return new Vector2(v.x,v.z);
	}

	/**
	 * Finds the closest connection that is on our graph
	 **/
	public CSWaypoint FindClosestConnection(Vector3 position, out CSWaypoint best2, out Vector3 bestPoint) {
		return FindClosestConnectionOnPath(position,waypoints, out best2, out bestPoint);
	}
	/// <summary>
	/// Works in x,z only. When no enabled connection exists, returns null, leaves best2 null and
	/// bestPoint at position. Otherwise returns the endpoint nearer the projected point, puts the
	/// other endpoint in best2, and sets bestPoint to that point at best's height.
	/// </summary>
	public static CSWaypoint FindClosestConnectionOnPath(Vector3 position, List<CSWaypoint> path, out CSWaypoint best2, out Vector3 bestPoint)
	{
		best2 = null;
		bestPoint.x = position.x;
		bestPoint.z = position.z;
		bestPoint.y = position.y;

		if (path.Count == 0) return null;

		Vector2 p = ToVec2Proj (position);
		CSWaypoint best = null;
		float bdist = float.MaxValue;

		//find best connection to this position, searching for points that form a line to it
		for (int x=0;x<path.Count;x++)
		{
			CSWaypoint test = path[x];
			if (!test.waypointEnabled) continue;

			//lets see our connections
			for (int i=0;i<test.connections.Length;i++)
			{
				CSWaypoint second = test.connections[i];
				if (second == null || !second.waypointEnabled) continue;

				Vector2 r;
				float dist = ClosestPointOnLine(ToVec2Proj (test.transform.position), ToVec2Proj (second.transform.position), p, out r);

				// Outside the segment the score grows by 10*t². For example, t = 1.5 adds 22.5 and
				// t = -0.5 adds 2.5.
				float penalty = 0;
				//penalize points that lie outside the segment
				if (dist < 0) penalty += 10*dist*dist; else
					if (dist > 1) penalty += 10*dist*dist;

				//distance between the two points
				float mdist = (r-p).sqrMagnitude + penalty;

				if (mdist < bdist)
				{
					bdist = mdist;
					//found new best, do the segregation part
					if ((ToVec2Proj(test.transform.position) - r).sqrMagnitude < (ToVec2Proj(second.transform.position) - r).sqrMagnitude) {
						best = test;
						best2 = second;
					} else {
						best = second;
						best2 = test;
					}
					bestPoint.x = r.x;
					bestPoint.z = r.y;
					bestPoint.y = best.transform.position.y;
				}
			}

		}
		
		return best;
	}

	#endregion
	#region Internal classes

	private class WaypointWithTag : IComparable<WaypointWithTag>
	{
		public WaypointWithTag previous;
		public CSWaypoint waypoint;
		
		/// <summary>
		/// Unset entries compare as farthest.
		/// </summary>
		public float distance = float.MaxValue;
		public float hDistance = float.MaxValue;

		/// <summary>
		/// Inverted so that larger distances sort first.
		/// </summary>
		public int CompareTo(WaypointWithTag other)
		{
			if (distance < other.distance) 
				return 1;
			else if (distance > other.distance) 
				return -1;
			else 
				return 0;
		}
	}

	#endregion

}
