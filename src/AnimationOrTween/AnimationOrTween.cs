/*
 * Declares four small enums for tween and animation playback: when to disable a target, whether to
 * enable it before playing, which UI event starts playback, and the play direction, where -1
 * reverses, 0 toggles and 1 plays forward.
 */
using UnityEngine;
namespace AnimationOrTween
{
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable,
        DisableAfterForward
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay
    }

    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse
    }

    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1
    }
}
