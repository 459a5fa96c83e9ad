/*
 * Loads the door open and door close clips from Resources once at start, and plays one of them
 * through the required AudioSource when the matching public handler is called.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class DoorSoundEvent : MonoBehaviour
{
	AudioClip soundOpen, soundClose;

	void Start()
	{
		soundOpen  = Resources.Load< AudioClip >( "DoorOpenSound" );
		soundClose = Resources.Load< AudioClip >( "DoorCloseSound" );
	}

	public void OnDoorOpen()
	{
		audio.PlayOneShot( soundOpen );
	}

	public void OnDoorClose()
	{
		audio.PlayOneShot( soundClose );
	}
}
