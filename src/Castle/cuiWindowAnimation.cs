/*
 * Animates a window's position, size and visibility between key frames that are kept sorted by
 * time. Assigning Target subscribes update to the window's OnUpdateEvent. While PLAYING, each
 * window update advances currentTime by the manager's elapsed time times speed. generateSplines
 * turns each adjacent pair of keys into a SplineSet of four AnimationCurve segments. update
 * evaluates the set whose time range holds currentTime and writes the values to the window. Past
 * the end it either wraps (Loop) or applies the end key, stops and raises OnAnimationEnd.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

using Castle.Units;

namespace Castle
{
    public class cuiWindowAnimation
    {
        /// <summary>
        /// Raised with the target window when a non-looping animation passes its end key, or right
        /// after a single-key animation applies its only key.
        /// </summary>
        public event Defines.BasicWindowDelegate OnAnimationEnd;

        /// <summary>
        /// Goes through the Target setter rather than the field, so update gets hooked to the
        /// window's update event.
        /// </summary>
        public cuiWindowAnimation(cuiWindow window)
        {
            Target = window;
        }

        /// <summary>
        /// Detaches from the target's update event through the Target setter, then stops and drops
        /// all keys.
        /// </summary>
        ~cuiWindowAnimation()
        {
            Target = null;
            clear();
        }

        // Add key frame, keeping the keys ordered by time
        public void addKey(AnimationKey newKey)
        {
            // index is the insertion position: newKey goes before the first existing key with a
            // later timePoint, so a key with an equal time lands after existing ones. Example:
            // keys at 0, 1 and 2 with a new key at 1.5 give index 2.
            int index = 0;
            foreach (AnimationKey key in seq)
            {
                if (key.timePoint > newKey.timePoint)
                {
                    // Returning right after the insert means the foreach never continues over the
                    // list it just modified.
                    seq.Insert(index, newKey);
                    // Changing the keys invalidates the splines. While playing they are rebuilt at
                    // once; otherwise they are cleared so play() regenerates them.
                    if (state == cuiWindowAnimation.AnimationState.PLAYING)
                        generateSplines();
                    else
                        splines.Clear();
                    return;
                }

                index++;
            }

            // Reached only when no existing key is later than newKey, so the key becomes the sole
            // entry of an empty list or is appended at the end.
            if (seq.Count == 0 || seq[0].timePoint > newKey.timePoint)
            {
                seq.Insert(0, newKey);
            }
            else
            {
                seq.Add(newKey);
            }

            if (state == cuiWindowAnimation.AnimationState.PLAYING)
                generateSplines();
            else
                splines.Clear();
        }

        // Play from current time
        public void play()
        {
            // currentTime is not reset, so play continues from wherever stop() or pause() left it.
            // update advances time from the window manager's elapsed time, not from currentDate.
            state = AnimationState.PLAYING;
            currentDate = System.DateTime.Now;

            // An empty spline list means the keys changed while not playing, or splines were never
            // built.
            if (splines.Count == 0)
                generateSplines();
        }

        public void resume()
        {
        }

        // Pause the playing animation
        public void pause()
        {
            // currentTime and the splines stay intact. update only advances while PLAYING, so a
            // later play() resumes from the same time.
            state = AnimationState.PAUSED;
        }

        // Stop the animation and rewind the time
        public void stop()
        {
            // The rewind point depends on direction: forward play restarts at 0 and reverse play
            // at the last key's time. With speed 0, or reverse speed and no keys, currentTime is
            // left unchanged.
            state = AnimationState.STOPPED;
            if (speed > 0)
            {
                currentTime = 0;
            }
            else if (speed < 0 && seq.Count > 0)
            {
                currentTime = seq[seq.Count - 1].timePoint;
            }
        }

        // Remove all key frames
        public void clear()
        {
            // stop runs before the keys are removed, so with negative speed it can still rewind to
            // the last key's time.
            stop();
            seq.Clear();
        }

        // Called per frame through the target window's update event
        protected void update()
        {
            // Only animate if we have keys!
            if (seq.Count == 0)
                return;

            if (this.state == AnimationState.PLAYING)
            {
                // Example: elapsed 0.016 with speed 2 advances time by 0.032; a negative speed
                // moves it backwards.
                currentTime += target.WindowManager.getElapsedTime() * speed;

                // Animate, if we have 2+ keys. If we have 1, just set the key and change state to stopped
                if (seq.Count > 1)
                {
                    // Update window position
                    int splineIdx = 0;
                    // Segments are in key order and neighbours share an endpoint, so at an exact
                    // key time the earlier segment wins through the break. A time outside every
                    // segment leaves the window untouched this frame.
                    foreach (SplineSet splineSet in splines)
                    {
                        if (splineSet.splinePX.validTime(currentTime))
                        {
                            // All four curves of a set were built from the same pair of key times,
                            // so checking splinePX alone is enough. Visibility comes from the
                            // segment's starting key and so changes only at key times.
                            target.Pos = new Vector2i(splineSet.splinePX.getPoint(currentTime), splineSet.splinePY.getPoint(currentTime));
                            target.Size = new Vector2i(splineSet.splineSX.getPoint(currentTime), splineSet.splineSY.getPoint(currentTime));
                            target.Show = splineSet.show;

                            break;
                        }
                        splineIdx++;
                    }

                    // Animation finished?
                    if((speed > 0 && currentTime > seq[seq.Count - 1].timePoint) ||
                       (speed < 0 && currentTime < seq[0].timePoint))
                    {
                        if (loop)
                        {
                            // The loop period is the last key's timePoint, measured from 0.
                            // Example: last key 2.0 and time 2.1 wraps to 0.1. Going backwards,
                            // -0.1 % 2.0 is -0.1, which is shifted to 1.9.
                            currentTime = currentTime % seq[seq.Count - 1].timePoint;
                            if (currentTime < 0)
                                currentTime += seq[seq.Count - 1].timePoint;
                        }
                        else
                        {
                            // Set last key
                            if(speed > 0)
                            {
                                // The overshooting frame found no segment, so the end key is
                                // applied directly to land exactly on it.
                                seq[seq.Count - 1].applyThisKey(target);
                            }
                            else if(speed < 0)
                            {
                                seq[0].applyThisKey(target);
                            }

                            // Stopping before the callback means a handler sees State as STOPPED
                            // with currentTime already rewound.
                            stop();

                            // Callback
                            if (OnAnimationEnd != null)
                                OnAnimationEnd(target);
                        }
                    }
                }
                else // Single key? Set it and stop
                {
                    // With one key there is nothing to interpolate: it is applied on the first
                    // playing update and the animation stops.
                    seq[0].applyThisKey(target);
                    stop();

                    // Callback
                    if (OnAnimationEnd != null)
                        OnAnimationEnd(target);
                }
            }
        }

        public AnimationState State
        {
            get { return state; }
        }

        /// <summary>
        /// The setter unsubscribes update from the previous window before subscribing to the new
        /// one, so the animation follows one window at a time. Removal with a new delegate instance
        /// works because delegates compare by target and method.
        /// </summary>
        public cuiWindow Target
        {
            get
            {
                return target;
            }
            set
            {
                if (target != null)
                {
                    target.OnUpdateEvent -= new Defines.OnWindowUpdate(update);
                }

                target = value;

                if (target != null)
                    target.OnUpdateEvent += new Defines.OnWindowUpdate(update);
            }
        }

        public bool Loop
        {
            get { return loop; }
            set { loop = value; }
        }

        public float CurrentTime
        {
            get { return currentTime; }
        }

        /// <summary>
        /// If stopped, stop() is re-run so the rewind point matches the new direction. Example:
        /// setting -1 while stopped moves currentTime to the last key's time.
        /// </summary>
        public float Speed
        {
            set 
            { 
                speed = value;
                if(this.State == cuiWindowAnimation.AnimationState.STOPPED)
                {
                    stop();
                }
            }

            get 
            { 
                return speed; 
            }
        }

        /// <summary>
        /// Returns the live list. Editing it directly bypasses the sorting and spline invalidation
        /// that addKey performs.
        /// </summary>
        public List<AnimationKey> getKeys()
        {
            return seq;
        }

        // Generate curve points from frame keys
        protected void generateSplines()
        {
            // Builds one SplineSet per adjacent pair of keys, so n keys give n-1 sets and zero or
            // one key gives none.
            splines.Clear();

            // We need at least two frame keys for splines
            for (int index = 1; index < seq.Count; index++)
            {
                SplineSet newSplineSet;
                AnimationKey prevKey = seq[index - 1];
                AnimationKey nextKey = seq[index];

                // These tangents are passed to SplineSegment, which stores them as m0/m1. The
                // curve itself depends only on the ease flag.
                float tangentX0   = 0;
                float tangentX1   = 0;
                float tangentY0   = 0;
                float tangentY1   = 0;
                float tangentSX0  = 0;
                float tangentSX1  = 0;
                float tangentSY0  = 0;
                float tangentSY1  = 0;

                // A segment eases if its start key eases out or its end key eases in; EASE_INOUT
                // counts on either side. Easing applies to the whole segment's curve.
                bool ease = (prevKey.mode == AnimationKey.MODE.EASE_OUT ||
                             prevKey.mode == AnimationKey.MODE.EASE_INOUT ||
                             nextKey.mode == AnimationKey.MODE.EASE_INOUT ||
                             nextKey.mode == AnimationKey.MODE.EASE_IN);
                
                //> Not exactly a Bezier spline but decent enough                
                newSplineSet.splinePX  = new SplineSegment(prevKey.timePoint, nextKey.timePoint,
                                                           prevKey.pos.x, nextKey.pos.x,
                                                           tangentX0, tangentX1, ease);

                newSplineSet.splinePY  = new SplineSegment(prevKey.timePoint, nextKey.timePoint,
                                                           prevKey.pos.y, nextKey.pos.y,
                                                           tangentY0, tangentY1, ease);

                newSplineSet.splineSX  = new SplineSegment(prevKey.timePoint, nextKey.timePoint,
                                                            prevKey.size.x, nextKey.size.x,
                                                            tangentSX0, tangentSX1, ease);

                newSplineSet.splineSY  = new SplineSegment(prevKey.timePoint, nextKey.timePoint,
                                                           prevKey.size.y, nextKey.size.y,
                                                           tangentSY0, tangentSY1, ease);
                // Visibility for the whole segment is taken from the earlier key.
                newSplineSet.show = prevKey.show;
                
                splines.Add(newSplineSet);
            }
        }

        // Animation member variables
        protected cuiWindow target;
        protected AnimationState state = AnimationState.STOPPED;

        protected bool loop;
        /// <summary>
        /// Multiplier on elapsed time. Its sign sets the direction, the finish test in update and
        /// the rewind point in stop().
        /// </summary>
        protected float speed = 1.0f;
        protected DateTime currentDate;    // Real world clock
        protected float currentTime;       // Time that resembles position on curve

        protected List<AnimationKey> seq = new List<AnimationKey>();      // Sequence of AnimationKeys to interpolate
        protected List<SplineSet> splines = new List<SplineSet>();        // Splines resulting from sequence of AnimationKeys

        // Key that specifies a point on time for the animation (IT HAS NO DURATION!)
        public class AnimationKey
        {
            public enum MODE
            {
                NONE = 0,
                EASE_IN,
                EASE_OUT,
                EASE_INOUT
            }

            public bool show;
            public Vector2i pos;
            public Vector2i size;
            /// <summary>
            /// Fixed at construction, while the other fields stay mutable. Changing timePoint after
            /// addKey does not re-sort seq or rebuild splines.
            /// </summary>
            public readonly MODE mode;

            public float timePoint;

            public AnimationKey(float timePoint, bool show, Vector2i pos, Vector2i size, MODE mode = MODE.NONE)
            {
                this.show = show;
                this.pos = pos;
                this.size = size;
                this.timePoint = timePoint;
                this.mode = mode;
            }

            public void applyThisKey(cuiWindow target)
            {
                target.Show = show;
                target.Pos = new Vector2i(pos);
                target.Size = new Vector2i(size);
            }

            /// <summary>
            /// Serialises as time;show;pos;size;mode, with the time in invariant culture, which is
            /// the layout parseKeyAttr reads back. bool.ToString gives "True"/"False", which
            /// bool.Parse accepts.
            /// </summary>
            public string getKeyAttr()
            {
                return timePoint.ToString(CultureInfo.InvariantCulture) + ";" + 
                                                        show.ToString() + ";" +
                                                        cuiFactory.makeVector2i(pos) + ";" +
                                                        cuiFactory.makeVector2i(size) +
                                                        ";" + this.mode.ToString();
            }

            /// <summary>
            /// Splits on ';' and accepts four fields (mode defaults to NONE) or five. Any other
            /// count, or any parse exception, returns null, so callers must check the result.
            /// Enum.Parse here matches mode names case-sensitively.
            /// </summary>
            public static AnimationKey parseKeyAttr(string keyAttr)
            {
                string[] valuez = keyAttr.Split(';');

                // No mode specified, use a default (NONE)
                try
                {
                    if (valuez.Length == 4)
                    {
                        return new AnimationKey(float.Parse(valuez[0], CultureInfo.InvariantCulture),
                                                bool.Parse(valuez[1]),
                                                cuiFactory.parseVector2i(valuez[2]),
                                                cuiFactory.parseVector2i(valuez[3]), 
                                                MODE.NONE);

                    }
                    else if (valuez.Length == 5)
                    {
                        return new AnimationKey(float.Parse(valuez[0], CultureInfo.InvariantCulture),
                                                bool.Parse(valuez[1]),
                                                cuiFactory.parseVector2i(valuez[2]),
                                                cuiFactory.parseVector2i(valuez[3]),
                                                (AnimationKey.MODE)System.Enum.Parse(typeof(AnimationKey.MODE), valuez[4]));
                    }
                }
                catch (Exception)
                {
                }

                return null;
            }
        }

        // Helper classes to interpolate between keys
        public class SplineSegment
        {
            /// <summary>
            /// The Unity curve built once in the constructor; getPoint evaluates it.
            /// </summary>
            private AnimationCurve curve;
            private float t0, t1;
            public float p0, p1, m0, m1;    // Point0, Point1, Start&End tangents

            /// <summary>
            /// Builds a curve from (t0, p0) to (t1, p1). With ease it uses
            /// AnimationCurve.EaseInOut, which is flat at both ends; otherwise it uses a straight
            /// line.
            /// </summary>
            public SplineSegment(float startTime, float endTime, float startPoint, float endPoint, float startTangent, float endTangent, bool ease = false)
            {
                t0 = startTime;
                t1 = endTime;
                p0 = startPoint;
                p1 = endPoint;
                m0 = startTangent;
                m1 = endTangent;

                if (ease)
                    curve = AnimationCurve.EaseInOut(t0, p0, t1, p1);
                else
                    curve = AnimationCurve.Linear(t0, p0, t1, p1);
            }

            public bool validTime(float t)
            {
                // Inclusive at both ends, so a time equal to a shared key time is valid for both
                // neighbouring segments.
                return (t0 <= t) && (t <= t1);
            }

            public float normalizeTime(float time)
            {
                // Maps t0 to 0 and t1 to 1. Example: t0 = 1, t1 = 3, time 2 gives 0.5. Equal
                // endpoints divide by zero, giving an infinite or NaN float.
                return (time - t0) / (t1 - t0);
            }

            public float getPoint(float time)
            {
                // Outside [t0, t1] it returns -1 instead of clamping, so callers check validTime
                // first, as update does.
                if (this.validTime(time))
                {
                    return curve.Evaluate(time);
                }

                return -1f;
            }

            public static float calcM_Ease(float prevP, float nextP, float prevT, float nextT)
            {
                // Slope between two points. Example: from 10 to 30 over times 0 to 2 gives 10 per
                // time unit.
                return (nextP - prevP) / (nextT - prevT);
            }

            public static float calcM_Lerp(float curP, float nextP, float curT, float nextT)
            {
                return (nextP - curP) / (nextT - curT);
            }
        }

        public enum AnimationState
        {
            PLAYING,
            PAUSED,
            STOPPED,
        }

        /// <summary>
        /// A value type, so the foreach in update works on copies; the segments inside are shared
        /// references.
        /// </summary>
        protected struct SplineSet
        {
            public SplineSegment splinePX;
            public SplineSegment splinePY;
            public SplineSegment splineSX;
            public SplineSegment splineSY;
            public bool show;
        }
    }
}
