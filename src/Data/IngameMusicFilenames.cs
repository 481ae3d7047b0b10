namespace Data
{
    /// <summary>
    /// One in-game music track: the file played in a zone and its variant for the area between
    /// zones (null when there is none).
    /// </summary>
    public class IngameMusicFilenames
    {
        public string zoneFilename;
        public string interzoneMusicFilename;
    }
}
