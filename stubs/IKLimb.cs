// Stand-in for IKLimb, the community hand-IK script on Peter's arm: holds what the character sets (plain; no solver).
using UnityEngine;

public class IKLimb : MonoBehaviour
{
	public bool IsEnabled;
	public float transition;
	public Transform target;
}
