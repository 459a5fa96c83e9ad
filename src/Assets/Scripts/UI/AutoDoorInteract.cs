/*
 * Slides a door open or shut each time an object with a CSCharacterController enters the trigger.
 * isOpen picks the clip, so successive entries alternate open, close, open; other colliders are
 * ignored, and exits only print a log line.
 */
using UnityEngine;

public class AutoDoorInteract : MonoBehaviour
{
    public Animation doorAnimation;
    
    bool isOpen = false;
    
    void OnTriggerEnter(Collider collider)
    {
        print("Enter");
        if (collider.GetComponent<CSCharacterController>() == null)
        {
            return;
        }
        
        if (! isOpen)
        {
            doorAnimation.Play("SlideDoorOpenLeft");        
        }
        else
        {
            doorAnimation.Play("SlideDoorCloseLeft");
        }
        
        isOpen = !isOpen;
    }
    
    void OnTriggerExit(Collider collider)
    {
        print("Exit");
    }
}
