/*
 * Lists actions on interactable objects as bit flags, one bit each, so several can be combined in
 * one int.
 */
using System;
using UnityEngine;

[Flags]
public enum CSInteractableActions : int {
    None        = 0,
    Inspect     = 1 << 0,
    Use         = 1 << 1,
    TalkTo      = 1 << 2,
    UseWith     = 1 << 3,
    MoveTo      = 1 << 4,
    PickUp      = 1 << 5,
    CombineWith = 1 << 6,
    Hint        = 1 << 7
}
