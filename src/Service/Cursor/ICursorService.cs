using Framework.Services;
using Generator;
using Utils;

namespace Service.Cursor;

/// <summary>
/// An override stays until ClearOverrideCursor, which returns to the default cursor, not to an
/// earlier override.
/// </summary>
[EZService]
public interface ICursorService : IService
{
    /// <summary>
    /// Sets a new cursor to override the current cursor.
    /// </summary>
    /// <param name="cursorType">The new cursor to set</param>
    void SetOverrideCursor(EZ2EnumPool.CursorEnum cursorType);

    /// <summary>
    /// Clears the override cursor and sets back to default cursor.
    /// </summary>
    void ClearOverrideCursor();

    void Tick();
}
