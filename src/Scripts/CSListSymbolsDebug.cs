/*
 * Debug overlay that lists every key=value pair in the scene state, rebuilt on each OnGUI call and
 * shown in a top-right scroll view.
 */
using UnityEngine;

public class CSListSymbolsDebug : MonoBehaviour
{

    CSScene scene;

    Vector2 scrollViewVector = Vector2.zero;

    void Start()
    {
        scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
    }

    void OnGUI()
    {

        string text = string.Empty;

        foreach (var kvp in scene.state)
        {
            text += kvp.Key + "=" + kvp.Value + "\n";
        }

        // The scroll content area is fixed at 300 by 800 pixels.
        scrollViewVector = GUI.BeginScrollView(new Rect(Screen.width - 275, 25, 250, 200), scrollViewVector, new Rect(0, 0, 300, 800));

        GUI.Label(new Rect(0, 0, 400, 800), text);

        GUI.EndScrollView();
    }
}
