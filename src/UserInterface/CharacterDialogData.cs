namespace UserInterface
{
    /// <summary>
    /// One spoken line for the subtitles view: the character that says it and the localization
    /// hash of the line (which also picks the voice-over).
    /// </summary>
    public class CharacterDialogData
    {
        public int messageLocaHash;
        public int characterEntity;
    }
}
