namespace Assets
{
    /// <summary>
    /// Turns the string IDs of the content (resources, professions, entity definitions, sounds,
    /// localization keys, ...) into the int IDs the game works with. The hash is stable across
    /// runs and platforms, so IDs written into content files and the hash constants in the code
    /// stay valid.
    /// </summary>
    public static class StringToID
    {
        public static int ToID(this string stringID)
        {
            // Two interleaved 33-multiply-xor streams over the UTF-16 code units (even and odd
            // positions), combined at the end.
            unchecked
            {
                int hash1 = 5381;
                int hash2 = hash1;

                for (int i = 0; i < stringID.Length; i += 2)
                {
                    hash1 = ((hash1 << 5) + hash1) ^ stringID[i];
                    if (i + 1 < stringID.Length)
                    {
                        hash2 = ((hash2 << 5) + hash2) ^ stringID[i + 1];
                    }
                }

                return hash1 + (hash2 * 1566083941);
            }
        }
    }
}
