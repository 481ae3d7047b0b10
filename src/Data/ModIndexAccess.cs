namespace Data
{
    /// <summary>
    /// IDs of the resources, units, buildings and meshes the game logic refers to by role. The
    /// asset service fills them from the merged mod settings once all mods are loaded.
    /// </summary>
    public static class ModIndexAccess
    {
        public static int res_adult;
        public static int res_child;
        public static int res_corpse;
        public static int res_food;
        public static int res_water;

        public static int unit_pathfinder;

        public static int building_townCenter;
        public static int building_landingStage;

        public static int cellPlacementMesh;
        public static int cellRemovalMesh;

        /// <summary>
        /// Adults and children are settlers.
        /// </summary>
        public static bool IsSettler(this int resourceID)
        {
            return resourceID == res_adult || resourceID == res_child;
        }

        public static bool IsCorpse(this int resourceID)
        {
            return resourceID == res_corpse;
        }
    }

    /// <summary>
    /// Profession IDs the game logic refers to by role; set by the asset service.
    /// </summary>
    public static class _ProfessionID
    {
        public static int none;
        public static int builder;
    }

    /// <summary>
    /// Resource category IDs the game logic refers to by role; set by the asset service.
    /// </summary>
    public static class _ResCategoryID
    {
        public static int resourceFood;
        public static int resourceProcessed;
        public static int resourceRaw;
        public static int resourceSettler;
        public static int resourceWater;
        public static int resourceItem;
    }
}
