/// <summary>
/// Lets options menu items be enabled or disabled and given default values.
/// </summary>
public interface IOptionsInteractable
{
    /// <summary>Set main interactable state</summary>
    /// <param name="force">Apply state regardless of focus state</param>
    void SetMainInteractable(bool interactable, bool force = false);
    bool IsMainInteractable { get; }

    void SetDefaultValue(int defaultValue = 0);
    void SetDefaultValue(bool defaultValue = false);
}
