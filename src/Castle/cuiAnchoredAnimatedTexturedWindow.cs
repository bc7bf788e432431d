/*
 * Textured anchored window contract that adds an animation state and a loop flag, each with its
 * own change event.
 */
namespace Castle {
    public interface cuiAnchoredAnimatedTexturedWindow : cuiAnchoredTexturedWindow {
        event Defines.OnAnimationStateChangedDelegate OnAnimationStateChange;
        event Defines.OnLoopStateChangeDelegate OnLoopStateChange;

        cuiAnimatedTexturedWindow.AnimationState State { get; }
        bool Loop { get; }
    }
}
