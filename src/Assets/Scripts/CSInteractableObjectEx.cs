/*
 * Abstract interactable base that adds a public sector string.
 */
using UnityEngine;

public abstract class CSInteractableObjectEx : CSInteractableObject
{
    public string sector;
}
