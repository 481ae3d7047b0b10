namespace Service.Data;

/// <summary>
/// A number that a consumer reads again and again, such as an amount in a zone's inventory.
/// </summary>
public interface IValueProvider
{
    float GetValue();

    /// <summary>
    /// Gives the current value; true when it differs from the value the provider reported last.
    /// </summary>
    bool HasValueChanged(out float data);
}
