namespace UserInterface
{
    /// <summary>
    /// Data of the one-button message dialog (UIDef_GenericDialog); all three texts are
    /// localization hashes.
    /// </summary>
    public class UIDef_GenericDialogData
    {
        public int title;
        public int message;
        public int buttonLabel;
    }
}
