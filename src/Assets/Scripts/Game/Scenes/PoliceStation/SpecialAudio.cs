using UnityEngine;
using System.Collections;

namespace PoliceStation
{
	/// <summary>
	/// This game object will set the volume of the audio source it is attached to
	/// to the current music volume of the running game.
	/// </summary>
	public class SpecialAudio : MonoBehaviour {
		
		/// <summary>
		/// Start runs as a coroutine and waits until the scene transition is done before it reads
		/// the music volume.
		/// </summary>
		private IEnumerator Start ()
		{
			var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
			while(!scene.IsSceneTransitionDone()){
				yield return null;
			}
			
			audio.volume = scene.options.musicVolume;
		}
	}
}
