/*
 * Debug helper that waits for the scene transition to finish, then sets a scene state symbol to
 * the configured value.
 */
using System.Collections;
using UnityEngine;

public class CSDefineSymbolDebug : MonoBehaviour {

    public string symbolName;
    public string symbolValue = "1";

    IEnumerator Start() {
        CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
        while (!scene.IsSceneTransitionDone())
            yield return null;
        scene.state.Set(symbolName, symbolValue);
    }
}
