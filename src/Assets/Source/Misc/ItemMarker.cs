/*
 * Pulses the object's x and y scale between 70 and 90 with a sine of elapsed time, leaving z at 1.
 */
using UnityEngine;

namespace Tutorial
{
public class ItemMarker : MonoBehaviour
{
    float t = 0;
    
    void Update()
    {
        t += Time.deltaTime;

        float scale = 80 + 10 * Mathf.Sin(4.0f * t);
        transform.localScale = new Vector3(scale, scale, 1);
    }
}

}
