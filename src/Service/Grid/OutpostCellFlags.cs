namespace Service.Grid
{
    /// <summary>
    /// Cell flags set for building footprints. They share the cell data with CellFlagEnum, so each
    /// uses a bit of its own above those.
    /// </summary>
    [System.Flags]
    public enum OutpostCellFlags : uint
    {
        /// <summary>
        /// The cell's detail mesh ids were backed up before a building's ground plane replaced them.
        /// </summary>
        DetailMeshIDCopied = 0b00001000
    }
}
