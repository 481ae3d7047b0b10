using OdinSerializer;

namespace Service.ZoneState;

/// <summary>
/// The value of an active zone state. This one keeps the value it was given until it is set
/// again or the state is switched off; ZoneStateValueTimer runs through a timed course instead.
/// </summary>
public class ZoneValue
{
    public ZoneState ZoneState => zoneState;
    [OdinSerialize]
    protected ZoneState zoneState;

    [OdinSerialize]
    protected float value;

    public ZoneValue(ZoneState zoneState, float initialValue)
    {
        this.zoneState = zoneState;
        this.value = initialValue;
    }

    public float GetValue()
    {
        return value;
    }

    public void SetValue(float value)
    {
        this.value = value;
    }

    /// <summary>
    /// Advances the value by the scaled time. valid: the state goes on, dirty: the value
    /// changed, hasTurnedActive: the state has just begun to act. A constant value never
    /// changes or ends by itself.
    /// </summary>
    public virtual (bool valid, bool dirty, bool hasTurnedActive) Update(float scaledDt)
    {
        return (true, false, false);
    }
}
