/*
 * Moves the character through the labyrinth on click. It raycasts from the mouse, gathers the
 * waypoints within maxLinks connections of the character's nearest waypoint, and walks to
 * whichever of them lies closest to the hit point, showing marker there during the walk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Labyrinth {
		[RequireComponent(typeof(Collider))]
		public class LabyrinthInteract : CSInstaInteractableObject {
				public CSWaypointNavigator navigator;
				public GameObject marker;
				/// <summary>
				/// Hop limit for reachable waypoints: with 2, the start, its neighbours and their
				/// neighbours are candidates, so a far click moves at most two links along.
				/// </summary>
				public int maxLinks = 2;

				public override CSInteractableActions GetAvailableActions() {
						return CSInteractableActions.MoveTo;
				}

				/// <summary>
				/// Depth-limited walk over connections. list.Contains keeps each waypoint once in
				/// the list, but nodes are still revisited along every path, so the work grows with
				/// the number of connections raised to the power rec.
				/// </summary>
				void AddLinksToListRec(CSWaypoint wp, List<CSWaypoint> list, int rec) {
						if (!list.Contains(wp)) {
								list.Add(wp);
						}
						if (rec <= 0) {
								return;
						}

						for (int a = 0; a < wp.connections.Length; a++) {
								AddLinksToListRec(wp.connections[a], list, rec - 1);
						}
				}

				public override IEnumerator PerformAction(CSInteractableActions action, object other) {
						if (action == CSInteractableActions.MoveTo) {
								CSWaypoint end = null;
								CSWaypoint currentWaypoint = navigator.FindClosestWaypoint(scene.mainCharacter.transform.position);
								Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
								RaycastHit hit;
								// A click that hits no collider ends the action without moving.
								if (Physics.Raycast(ray, out hit)) {
										List<CSWaypoint> reachList = new List<CSWaypoint>();
										AddLinksToListRec(currentWaypoint, reachList, maxLinks);
										float bestDist = 1e10f;
										for (int i = 0; i < reachList.Count; i++) {
												CSWaypoint wp = reachList[i];
												// Squared distance is enough to find the nearest
												// waypoint and avoids a square root. The 1e10
												// starting value lets any real distance win.
												float dist = (wp.transform.position - hit.point).sqrMagnitude;
												if (dist < bestDist) {
														bestDist = dist;
														end = wp;
												}
										}

										if (end == null) {
												yield break;
										}
								} else {
										yield break;
								}

								if (marker != null) {
										marker.transform.position = end.transform.position;
										marker.gameObject.SetActive(true);
								}

								// The walk can be interrupted while under way, and interrupting is
								// switched off again once MoveTo returns.
								mainCharacter.EnableMoveToInterupt();
								yield return mainCharacter.MoveTo(end);
								mainCharacter.DisableMoveToInterupt();

								if (marker != null) {
										marker.gameObject.SetActive(false);
								}
								yield return null;
						} else if (action == CSInteractableActions.Inspect) {
						} else {
								yield return conversationUI.Play("Unknown", gameObject);
						}
				}
		}
}
