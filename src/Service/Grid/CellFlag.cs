namespace Service.Grid
{
    /// <summary>
    /// Each member is a single bit, so values can be combined with | and tested with &amp;.
    /// </summary>
    public enum CellFlagEnum : uint {
        Building	= 0b00000001,
        Tree        = 0b00000010,
        Resource	= 0b00000100
    }

    /// <summary>
    /// The enum might be interpreted as some kind of a wildcard
    /// </summary>
    public enum CellFlagComperator
    {
        /// <summary>
        /// every flag bit must be set
        /// </summary>
        allSet = 0,
        /// <summary>
        /// no flag bit must be set
        /// </summary>
        nonSet = 1,
        /// <summary>
        /// at least one flag bit must be set
        /// </summary>
        someSet = 2
    }
    
    /// <summary>
    /// Uint masks built from CellFlagEnum, ready for bitwise tests on raw cell data.
    /// </summary>
    public static class CellFlag {
        
        public const uint CELLFLAG_BUILDING =		(uint)CellFlagEnum.Building;
        public const uint CELLFLAG_TREE		=		(uint)CellFlagEnum.Tree;
        /// <summary>
        /// This is named SCRAP, but it carries the bit of CellFlagEnum.Resource (0b100 = 4).
        /// </summary>
        public const uint CELLFLAG_SCRAP	=		(uint)CellFlagEnum.Resource;

        /// <summary>
        /// Building | Tree | Scrap = 1 | 2 | 4 = 7, which covers every flag defined so far.
        /// </summary>
        public const uint CELLFLAGS_BLOCKING =		CELLFLAG_BUILDING |
                                                    CELLFLAG_TREE |
                                                    CELLFLAG_SCRAP;
       
        /// <summary>
        /// Tree | Scrap = 2 | 4 = 6; buildings are not counted as resources.
        /// </summary>
        public const uint CELLFLAGS_RESOURCE =	    CELLFLAG_TREE |
                                                    CELLFLAG_SCRAP;
    }
    
}
