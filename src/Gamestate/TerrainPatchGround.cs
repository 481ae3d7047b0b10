using Data;

namespace Gamestate
{
    /// <summary>
    /// The kinds of terrain patch that scrap is scattered on when a session is created, as the
    /// ground types the terrain reports for them.
    /// </summary>
    public enum TerrainPatchGround
    {
        FirstClassGround = GroundType.Standard,
        Forest = GroundType.Forest,
        Steep = GroundType.Cliffs,
        Lake = GroundType.LAKE,
    }
}
