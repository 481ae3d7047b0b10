namespace UserInterface
{
    /// <summary>
    /// Keys of the main menu that are known only by their hash; the hash is the hexadecimal
    /// number in the name.
    /// </summary>
    public static class MainMenu_LocalizationKeys
    {
        public const int KEY_298F1F4C = unchecked((int)0x298F1F4C);
        public const int KEY_CB38A787 = unchecked((int)0xCB38A787);
    }
}
