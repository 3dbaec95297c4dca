/*
 * Keeps its own scaled and pausable clocks, which add up engine time deltas instead of relying on
 * the engine's time scale. There are three clock channels: time, fixed time and time since level
 * load. Each channel remembers the last engine reading and adds the difference multiplied by the
 * current scale, or by zero while paused. Reading a clock, or changing the scale or the pause
 * flag, first brings the channels up to date, at most once per frame. The delta properties instead
 * scale the engine's per-frame deltas directly and return zero while paused.
 */
using UnityEngine;

/**
 * 
 * Game time
 *
 * NOTES: this function supports local simulation, and it's also eliminate the precision problem in unity3d time.
 * please see this:
 * 
 * http://answers.unity3d.com/questions/152477/do-the-internal-times-variables-in-a-unity3
 * http://answers.unity3d.com/questions/10567/game-time-precision.html
 * 
 */ 
public class GameTime
{
    private static float s_lastTime = 0;
    private static float s_gameTime = 0;
    
    private static float s_lastFixedTime = 0;
    private static float s_gameFixedTime = 0;
    
    private static float s_lastTimeSinceLevelLoad = 0;
    private static float s_gameTimeSinceLevelLoad = 0;
    
    
    /// <summary>
    /// Frame of the last update. -1 means no update has run yet, so the first read runs one.
    /// </summary>
    static int s_lastUpdateFrame = -1;

    private static float s_timeScale = 1.0f;
    private static bool  s_pause=false;
    
    public static float TimeScale
    {
        get
        {
            return s_timeScale;
        }
        
        set
        {
            if (s_timeScale != value)
            {
                // Updates the clocks before the scale changes, so time already elapsed is credited
                // at the old scale and only later frames use the new one.
                UpdateTime();
                s_timeScale = value;
            }
        }
    }
    
    public static bool Pause
    {
        get
        {
            return s_pause;
        }
        
        set
        {
            if (s_pause != value)
            {
                // The same flush as for TimeScale, so the pause takes effect from this frame on.
                UpdateTime();
                s_pause = value;
            }
        }
    }
    
    public static float Time
    {
        get
        {
            UpdateTime();
            return s_gameTime;
        }
    }
    
    public static float FixedTime
    {
        get
        {
            UpdateTime();
            return s_gameFixedTime;
        }
    }
    
    public static float TimeSinceLevelLoad
    {
        get
        {
            UpdateTime();
            return s_gameTimeSinceLevelLoad;
        }
    }
    
    public static float DeltaTime
    {
        get
        {
            if (s_pause) return 0f;
            return UnityEngine.Time.deltaTime * s_timeScale;
        }
    }
    
    public static float SmoothDeltaTime
    {
        get
        {
            if (s_pause) return 0f;
            return UnityEngine.Time.smoothDeltaTime * s_timeScale;
        }
    }
    
    public static float FixedDeltaTime
    {
        get
        {
            if (s_pause) return 0f;
    
            return UnityEngine.Time.fixedDeltaTime * s_timeScale;
        }
    }
    
    private static void UpdateTime()
    {
        int nowFrameValue = UnityEngine.Time.frameCount;
        // Runs at most once per frame, so further reads in the same frame return the same stored
        // values.
        if (s_lastUpdateFrame < nowFrameValue)
        {
            // Pause is applied as a zero scale, so engine time passes but the clocks do not
            // advance.
            float currentScale = s_pause ? 0 : s_timeScale;  
            
            UpdateTimeChannel(UnityEngine.Time.time, currentScale, ref s_gameTime, ref s_lastTime);
            UpdateTimeChannel(UnityEngine.Time.fixedTime, currentScale, ref s_gameFixedTime, ref s_lastFixedTime);
            UpdateTimeChannel(UnityEngine.Time.timeSinceLevelLoad, currentScale, ref s_gameTimeSinceLevelLoad, ref s_lastTimeSinceLevelLoad);
        }
        else if (s_lastUpdateFrame > nowFrameValue || s_lastUpdateFrame <= -1)
        {
            // If the frame count went backwards, the clocks restart from the engine's current
            // readings.
            Reset();
        }

        // Recorded in every branch, so another call in the same frame does nothing.
        s_lastUpdateFrame = nowFrameValue;
    }
    
    private static void UpdateTimeChannel(float time,float gameScale, ref float gameTime, ref float lastTime)
    {
        // Example: engine time 10.5, last reading 10.0 and scale 2 add 1.0 to the clock. While
        // paused (scale 0) nothing is added, but lastTime still moves, so paused time is never
        // credited later.
        float deltaTime = time - lastTime;
        float gameDeltaTime = deltaTime * gameScale;
        gameTime += gameDeltaTime;
        lastTime = time;
    }

    private static void Reset()
    {
        s_gameTime = UnityEngine.Time.time;
        s_gameFixedTime = UnityEngine.Time.fixedTime;
        s_gameTimeSinceLevelLoad = UnityEngine.Time.timeSinceLevelLoad;
    }


}
