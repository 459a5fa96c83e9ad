/*
 * Makes the object pulse by scaling it uniformly from its starting x scale and bobbing its height
 * in step, with both driven by one sine of elapsed time.
 */
using UnityEngine;

public class AnimateMarker : MonoBehaviour
{
    float startScale;
	float startY;
    float t = 0;
    
    void Start()
	{
        startScale = transform.localScale.x;
		startY = transform.position.y;
	}
	
	void Update ()
    {
        t += Time.deltaTime;

		// n swings between 0.8 and 1.2. The height is startY - 0.3n, so it moves between startY -
		// 0.36 and startY - 0.24.
		float n = 1 + 0.2f * Mathf.Sin(4.0f * t);
        
        float scale = startScale * n;
        transform.localScale = new Vector3(scale, scale, scale);

        Vector3 pos = transform.position;
        transform.position = new Vector3(pos.x, startY - (n * 0.3f), pos.z);
	}
}
