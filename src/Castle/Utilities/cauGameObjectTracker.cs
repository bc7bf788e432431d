/*
 * Follows a scene object's screen position relative to a target window, using an integer offset
 * and a fractional relative offset, and reports position changes through onScreenPosEvent.
 */
using UnityEngine;
using Castle.Units;

namespace Castle.Utilities {
    public interface cauGameObjectTracker {
        event Defines.OnPositionDelegate onScreenPosEvent;
        GameObject SourceGameObject {get;}
        Vector2i ScreenPos { get; }
        cuiWindow TargetWindow { get; set; }
        Vector2i Offset { get; set; }
        Vector2f RelativeOffset { get; set; }
    }
}
