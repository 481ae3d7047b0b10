namespace Data
{
    /// <summary>
    /// Which zone an ECS world belongs to; saved with the world.
    /// </summary>
    public class WorldInfo
    {
        public int zoneId;

        public WorldInfo()
        {
        }

        public WorldInfo(int zoneId)
        {
            this.zoneId = zoneId;
        }

        public int ZoneId => zoneId;
    }
}
