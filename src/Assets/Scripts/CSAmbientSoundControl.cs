/*
 * Plays a level's ambient clip at the saved music volume and keeps a single copy alive across
 * level loads. The two fade coroutines share one counter. Each start takes a new id, so a newer
 * fade ends an older one at that one's next step.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class CSAmbientSoundControl : MonoBehaviour
{
    public float fadeTime = 1f;
    int fade;

    void Start()
    {
        // A copy that comes with a later level finds the kept one and removes itself before it
        // plays.
        if (FindObjectsOfType(typeof(CSAmbientSoundControl)).Length > 1)
        {
            DestroyObject(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        audio.volume = new CSOptions().musicVolume;
        audio.Play();
    }

    public IEnumerator FadeOut()
    {
        int id = ++fade;
        while (id == fade && audio.volume > 0)
        {
            // The step is deltaTime / fadeTime, so with fadeTime 1 a fade from volume 1 to 0 takes
            // one second of frames.
            audio.volume = Mathf.MoveTowards(audio.volume, 0, Time.deltaTime / fadeTime);
            yield return null;
        }
    }

    public IEnumerator FadeIn()
    {
        int id = ++fade;
        float volume = new CSOptions().musicVolume;
        while (id == fade && audio.volume < volume)
        {
            audio.volume = Mathf.MoveTowards(audio.volume, volume, Time.deltaTime / fadeTime);
            yield return null;
        }
    }
}
