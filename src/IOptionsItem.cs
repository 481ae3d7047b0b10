/// <summary>
/// Options entry contract whose setup takes a label hash and width.
/// </summary>
public interface IOptionsItem
{
    void Setup(int labelLocaHash, float width);
    string GetLabel();

    void Cleanup();
}
