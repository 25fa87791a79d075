using Common.Time;

/// <summary>
/// Counts time up to a duration on a named timeline; without a timeline name it counts the
/// engine's frame time. The timeline is looked up on first use, so timers may be made before
/// the timelines are added.
/// </summary>
public class CountdownTimer
{
    private readonly string timeReferenceName;
    private TimeReference timeReference;
    private float duration;
    private float polledTime;

    public CountdownTimer(float duration) : this(duration, null)
    {
    }

    public CountdownTimer(float duration, string timeReferenceName)
    {
        this.duration = duration;
        this.timeReferenceName = timeReferenceName;
    }

    /// <summary>
    /// The timeline counted; null for a timer without a timeline name.
    /// </summary>
    public TimeReference TimeReference
    {
        get
        {
            if (timeReference == null && timeReferenceName != null)
            {
                timeReference = TimeReferencePool.GetInstance().Get(timeReferenceName);
                Assertion.AssertNotNull(timeReference, timeReferenceName);
            }
            return timeReference;
        }
    }

    /// <summary>
    /// Adds this frame's time of the timeline.
    /// </summary>
    public void Update()
    {
        polledTime += timeReferenceName == null ? UnityEngine.Time.deltaTime : TimeReference.DeltaTime;
    }

    public bool HasElapsed()
    {
        return polledTime >= duration;
    }

    /// <summary>
    /// Starts counting again from 0.
    /// </summary>
    public void Reset()
    {
        polledTime = 0f;
    }

    /// <summary>
    /// Starts counting again from 0 up to a new duration.
    /// </summary>
    public void Reset(float newDuration)
    {
        duration = newDuration;
        polledTime = 0f;
    }

    public float GetPolledTime()
    {
        return polledTime;
    }

    public void SetPolledTime(float polledTime)
    {
        this.polledTime = polledTime;
    }

    /// <summary>
    /// Time counted over the duration, e.g. 0.25 a quarter of the way.
    /// </summary>
    public float GetRatio()
    {
        return polledTime / duration;
    }
}
