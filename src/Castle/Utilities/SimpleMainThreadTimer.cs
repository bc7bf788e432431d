/*
 * One-shot timer whose System.Timers.Timer elapses on a pool thread. The elapsed handler only
 * subscribes distribute to the window manager's OnUpdateOnce event, so onFire handlers run later
 * from that update on Unity's main thread. Each start arms a single firing.
 */
using System;
using System.Timers;

namespace Castle.Utilities
{
    //Some calls crash if they are made outside the main unity thread, and
    //System.Timers.Timer fires on another thread, so firing is routed through the window manager's update.
    public class SimpleMainThreadTimer
    {
        float interval;
        System.Timers.Timer timer = new System.Timers.Timer();
        public SimpleMainThreadTimer (float intervalMilliSec = 0, Defines.OnWindowUpdate del = null)
        {
            // Without auto-reset the timer fires once per start; call start again to repeat.
            timer.AutoReset = false;
            timer.Elapsed += fire;
            interval = intervalMilliSec;
            if (del != null)
            {
                onFire += del;
            }
        }


        public event Defines.OnWindowUpdate onFire;

        public void start(float intervalMilliSec)
        {
            interval = intervalMilliSec;
            start ();
        }
        public void start ()
        {
            // The interval is set again on every start; setting Interval on a running
            // System.Timers.Timer restarts its countdown.
            timer.Interval = interval;
            if (!timer.Enabled)
            {
                timer.Enabled = true;
            }
        }
        public void stop()
        {
            timer.Enabled = false;
        }

        public bool isRunning ()
        {
            return timer.Enabled;
        }
        //timer.Elapsed event-------threaded on side
        protected void fire (System.Object source, ElapsedEventArgs e)
        {
            // Runs on the timer thread, so it only queues distribute for the next main-thread
            // update.
            cuiWindowManager_Unity.@get().OnUpdateOnce += distribute;
        }

        //puts the event through the win manager Update event handler, so that it gets executed in the main thread (in unity).
        protected void distribute ()
        {
            // Skipped when nothing has subscribed.
            if (onFire != null)
            {
                onFire ();
            }
        }
    }
}
