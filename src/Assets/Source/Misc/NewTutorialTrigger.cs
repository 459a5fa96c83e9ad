/*
 * When any collider enters the trigger, hides one tutorial object and shows another.
 */
using UnityEngine;

public class NewTutorialTrigger : MonoBehaviour
{
	public GameObject activateTutorial;
	public GameObject deactivateTutorial;
	
    void OnTriggerEnter(Collider collider)
    {
		deactivateTutorial.SetActive(false);
		activateTutorial.SetActive(true);
    }
}
