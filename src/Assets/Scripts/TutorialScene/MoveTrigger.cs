/*
 * Marks the tutorial's walk goal. A collider entering hides the move marker, defines or increments
 * "TutorialScene@MoveToComplete" for InterfaceTutorial, and disables this object's BoxCollider.
 */
using UnityEngine;

namespace TutorialScene
{
    public class MoveTrigger : MonoBehaviour
    {
        public GameObject marker;
        
        void OnTriggerEnter (Collider c)
        {
            marker.SetActive(false);
            
            CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
            scene.state.DefineOrIncrement("TutorialScene@MoveToComplete");
            
            BoxCollider b = GetComponent<BoxCollider>();
            b.enabled = false;
        }
    }
}
