/*
 * Runs a coroutine without an existing MonoBehaviour. Each call creates a GameObject that survives
 * scene loads and hosts a CoroutinerInstance, which runs the work and then destroys its host.
 */
using System.Collections;
using UnityEngine;

public class Coroutiner
{
    public static Coroutine StartCoroutine(IEnumerator iterationResult)
    {
        GameObject coroutinerObject = new GameObject("Coroutiner");
        Object.DontDestroyOnLoad(coroutinerObject);
        CoroutinerInstance wrapper = coroutinerObject.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;
        return wrapper.ProcessWork(iterationResult);
    }
}

public class CoroutinerInstance : MonoBehaviour
{
	public Coroutine ProcessWork(IEnumerator iterationResult)
    {
        return StartCoroutine(DestroyWhenComplete(iterationResult));
    }

    public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
    {
        // Yielding the nested coroutine delays Destroy until the work has finished.
        yield return StartCoroutine(iterationResult);
        Destroy(gameObject);
    }
}
