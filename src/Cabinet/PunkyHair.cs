/*
 * Once the scene transition finishes, shows the hair object if the Cabinet@PunkHair state key is
 * defined; otherwise it is left as it is.
 */
using System.Collections;
using UnityEngine;

public class PunkyHair : MonoBehaviour
{
    public GameObject punkyHair;

    IEnumerator Start()
    {
        var scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();

        while (!scene.IsSceneTransitionDone())
        {
            yield return null;
        }

        if (scene.state.IsDefined("Cabinet@PunkHair"))
        {
            punkyHair.SetActive(true);
        }
    }
}
