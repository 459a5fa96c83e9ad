/*
 * Every frame, sets the material's "_Outline" float to 0.01 divided by the distance from a
 * reference object to the renderer's bounds centre. For example, 2 units gives 0.005.
 */
using UnityEngine;

public class CSOutlineWidthBasedOnDistance: MonoBehaviour
{
    public GameObject distanceFrom;
    Material material;

    void Start()
    {
        Reset();
    }

    public void Reset()
    {
        // Uses the skinned mesh renderer's material if there is one, otherwise the plain
        // renderer's. With no distanceFrom set, the object tagged MainCamera is used.
        SkinnedMeshRenderer renderer = GetComponent<SkinnedMeshRenderer>();
        if (renderer != null)
            material = renderer.material;
        else
            material = gameObject.renderer.material;
        if(distanceFrom == null)
            distanceFrom = GameObject.FindGameObjectWithTag("MainCamera");
    }

    void Update()
    {
        float distance = Vector3.Distance(distanceFrom.transform.position, renderer.bounds.center);
        material.SetFloat("_Outline", 0.01f / distance);
    }
}
