namespace Service.Serializer
{
    /// <summary>
    /// The format number of the save game being loaded. The data service sets it right after a
    /// save is read, before the services convert data written in an older format.
    /// </summary>
    public static class FileFormat
    {
        public static int LOADED_FILEFORMAT;
    }
}
