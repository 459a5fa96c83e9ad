using System.Collections;
using UnityEngine;

public class Coroutiner
{
    public static Coroutine StartCoroutine(IEnumerator iterationResult)
    {
        GameObject navigator = new GameObject("Coroutiner");
        Object.DontDestroyOnLoad(navigator);
        CoroutinerInstance wrapper = navigator.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;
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
        yield return StartCoroutine(iterationResult);
        Destroy(gameObject);
    }
}
