using System;
using OdinSerializer;
using UnityEngine;

namespace Service.ZoneState;

/// <summary>
/// A zone state with a course in time: it waits for its delay, fades in from 0 to 1, keeps 1,
/// fades out to 0 and ends. All times are in seconds of game time. The settings give these
/// timings per state as well.
/// </summary>
[Serializable]
public class ZoneStateValueTimer : ZoneValue
{
    public enum ZoneValueState
    {
        WaitingForDelay,
        FadingIn,
        Keeping,
        FadingOut,
        Finished,
    }

    public float delay;
    public float fadeInTime;
    public float keepTime;
    public float fadeOutTime;

    public ZoneValueState State => state;
    [OdinSerialize]
    private ZoneValueState state;
    /// <summary>
    /// Seconds spent in the current part of the course.
    /// </summary>
    [OdinSerialize]
    private float timeInState;

    /// <summary>
    /// Timings read from the settings.
    /// </summary>
    public ZoneStateValueTimer() : base(0, 0f)
    {
    }

    public ZoneStateValueTimer(ZoneState zoneState, float delay, float fadeInTime, float keepTime, float fadeOutTime)
        : base(zoneState, 0f)
    {
        this.delay = Mathf.Max(0f, delay);
        this.fadeInTime = Mathf.Max(0f, fadeInTime);
        this.keepTime = Mathf.Max(0f, keepTime);
        this.fadeOutTime = Mathf.Max(0f, fadeOutTime);

        state = ZoneValueState.WaitingForDelay;
        timeInState = 0f;
        // Without a delay the state acts at once, so it starts in its fade in.
        Advance(0f);
    }

    public override (bool valid, bool dirty, bool hasTurnedActive) Update(float scaledDt)
    {
        bool wasWaiting = state == ZoneValueState.WaitingForDelay;
        float oldValue = value;

        Advance(scaledDt);

        bool hasTurnedActive = wasWaiting && state != ZoneValueState.WaitingForDelay;
        return (state != ZoneValueState.Finished, value != oldValue, hasTurnedActive);
    }

    /// <summary>
    /// Moves on by dt, through as many parts of the course as dt covers, and sets the value of
    /// the part it ends in.
    /// </summary>
    private void Advance(float dt)
    {
        timeInState += dt;

        while (state != ZoneValueState.Finished)
        {
            float duration = GetDuration(state);
            if (timeInState < duration)
            {
                break;
            }

            timeInState -= duration;
            state++;
        }

        switch (state)
        {
            case ZoneValueState.WaitingForDelay:
                value = 0f;
                break;
            case ZoneValueState.FadingIn:
                value = Mathf.Clamp01(timeInState / fadeInTime);
                break;
            case ZoneValueState.Keeping:
                value = 1f;
                break;
            case ZoneValueState.FadingOut:
                value = 1f - Mathf.Clamp01(timeInState / fadeOutTime);
                break;
            default:
                value = 0f;
                break;
        }
    }

    private float GetDuration(ZoneValueState valueState)
    {
        switch (valueState)
        {
            case ZoneValueState.WaitingForDelay:
                return delay;
            case ZoneValueState.FadingIn:
                return fadeInTime;
            case ZoneValueState.Keeping:
                return keepTime;
            case ZoneValueState.FadingOut:
                return fadeOutTime;
            default:
                return 0f;
        }
    }
}
