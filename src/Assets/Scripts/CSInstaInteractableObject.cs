/*
 * Abstract subtype of CSInteractableObject that adds no members.
 */
using UnityEngine;

public abstract class CSInstaInteractableObject : CSInteractableObject
{
}
