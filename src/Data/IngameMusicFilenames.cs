namespace Data
{
    /// <summary>
    /// One in-game music track: the file played in a zone and its variant for the area between
    /// zones (null when there is none). A value: the audio service keeps a copy of the track it plays
    /// (none yet: both names null) and clears its copy's names.
    /// </summary>
    public struct IngameMusicFilenames
    {
        public string zoneFilename;
        public string interzoneMusicFilename;
    }
}
