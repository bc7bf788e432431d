/*
 * Wraps a textured window with a play, pause and stop state machine that subclasses drive through
 * the virtual apply hooks. The public play, pause and stop calls check the current state, store
 * the new one, run the matching hook and then raise OnAnimationStateChange. Handlers therefore see
 * the state after the subclass has acted. Looping is a separate flag whose setter raises
 * OnLoopStateChange before calling applyLoop. Both values are saved to and restored from window
 * data attributes, and restoring a state goes through the same public calls, so it also runs hooks
 * and raises events.
 */
namespace Castle
{
    using System;
    using System.Collections.Generic;

    public class cuiAnimatedTexturedWindow : cuiTexturedWindow
    {
        /// <summary>
        /// Windows start stopped, so the first play() is accepted, while a first pause() or stop()
        /// does nothing.
        /// </summary>
        protected AnimationState state = AnimationState.STOPPED;
        protected bool loop;

        protected cuiAnimatedTexturedWindow(cuiWindow parent, string name) : base(parent, name, string.Empty)
        {
        }

        public event Defines.OnAnimationStateChangedDelegate OnAnimationStateChange;
        public event Defines.OnLoopStateChangeDelegate OnLoopStateChange;

        public enum AnimationState
        {
            PLAYING,
            PAUSED,
            STOPPED
        }

        public void play()
        {
            // Accepted from STOPPED or PAUSED; calling play() while already PLAYING runs no hook
            // and raises no event.
            if ((this.State == AnimationState.STOPPED) || (this.State == AnimationState.PAUSED))
            {
                this.state = AnimationState.PLAYING;
                this.applyPlay();
                if (this.OnAnimationStateChange != null)
                {
                    this.OnAnimationStateChange(this, this.state);
                }
            }
        }

        public void pause()
        {
            // Only a playing animation can pause, so pausing a stopped window is a no-op.
            if (this.State == AnimationState.PLAYING)
            {
                this.state = AnimationState.PAUSED;
                this.applyPause();
                if (this.OnAnimationStateChange != null)
                {
                    this.OnAnimationStateChange(this, this.state);
                }
            }
        }

        public void stop()
        {
            if ((this.State == AnimationState.PLAYING) || (this.State == AnimationState.PAUSED))
            {
                this.state = AnimationState.STOPPED;
                this.applyStop();
                if (this.OnAnimationStateChange != null)
                {
                    this.OnAnimationStateChange(this, this.state);
                }
            }
        }

        /// <summary>
        /// Leaves the state untouched and raises no event; what resetting means is left to the
        /// applyReset override.
        /// </summary>
        public void reset()
        {
            this.applyReset();
        }

        protected virtual void applyPlay()
        {
        }

        protected virtual void applyPause()
        {
        }

        protected virtual void applyStop()
        {
        }

        protected virtual void applyReset()
        {
        }

        protected virtual void applyLoop(bool loop)
        {
        }

        public AnimationState State
        {
            get
            {
                return this.state;
            }
        }

        public bool Loop
        {
            get
            {
                return this.loop;
            }
            // Unlike the state calls, there is no change check here: assigning the same value
            // still raises OnLoopStateChange and calls applyLoop again.
            set
            {
                this.loop = value;
                if (this.OnLoopStateChange != null)
                {
                    this.OnLoopStateChange(this, this.loop);
                }
                this.applyLoop(this.loop);
            }
        }

        public override List<cuiAttributePair> getWindowDataAttributes()
        {
            List<cuiAttributePair> list = base.getWindowDataAttributes();
            list.Add(cuiFactory.makeLoopAttr(this.Loop));
            // State.ToString() writes the enum name, e.g. PLAYING; the reader compares ignoring
            // case, so it matches Playing when loaded back.
            list.Add(cuiFactory.makeAnimationStateAttr(this.State.ToString()));
            return list;
        }

        public override void setWindowDataAttributes(List<cuiAttributePair> attributes)
        {
            // Base attributes are applied first, then the pairs in list order, so if a list
            // carries AnimationState twice the last one wins.
            base.setWindowDataAttributes(attributes);
            foreach (cuiAttributePair pair in attributes)
            {
                string key = pair.Key;
                if (key == null)
                {
                    continue;
                }
                if (!(key == "Loop"))
                {
                    if (key == "AnimationState")
                    {
                        if (pair.Value.Equals("Playing", StringComparison.OrdinalIgnoreCase))
                        {
                            this.play();
                        }
                        else if (pair.Value.Equals("Paused", StringComparison.OrdinalIgnoreCase))
                        {
                            this.pause();
                        }
                        else
                        {
                            // Any value other than Playing or Paused, including an empty or
                            // misspelled one, stops the animation.
                            this.stop();
                        }
                    }
                }
                else
                {
                    this.Loop = cuiFactory.parseBool(pair.Value);
                }
            }
        }
    }
}
