/*
 * Linear falloff from a start value to zero over a set duration. It can be read by advancing an
 * internal clock or at an absolute time.
 */
using Castle;
/**
 * A handy class to use for screen shake.
   Or use it for anything else you want. It's fun!
 */
public class DampenCurve
{
    float startVal;
    float endTime_Sec;
    float currentTime_Sec;
    float slope;

    public DampenCurve (float startVal, float timeToExtinguish_Sec)
    {
        this.startVal = startVal;
        endTime_Sec = timeToExtinguish_Sec;
        // Example: a start value of 10 over 2 seconds gives a slope of -5 per second.
        slope = ((-startVal) / endTime_Sec);
    }

    // gets the dampen val at the (last time this was called) + incrementTime_Sec
    public float valAtPlusInterval (float incrementTime_Sec)
    {
        // The clock adds up across calls; with that example, two calls of 0.5 give 10 - 5 * 1 = 5.
        currentTime_Sec += incrementTime_Sec;
        if (endTime_Sec <= currentTime_Sec) // if we're at or past the end time, return zero--no additional extinguish.
        {
            return 0f;
        }
        return startVal + (slope * currentTime_Sec);
    }
    // get the dampen val for the current time...
    public float valAtTime (float time_Sec)
    {
        // Works from the given time alone; the internal clock is neither read nor changed.
        if (endTime_Sec <= time_Sec)
        {
            return 0f;
        }
        return startVal + slope * time_Sec;
    }

    public bool isDone ()
    {
        return (endTime_Sec <= currentTime_Sec);
    }
}
