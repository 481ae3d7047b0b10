namespace Data
{
    /// <summary>
    /// A character with voice-overs and barks (entry of the IngameCharacters package).
    /// </summary>
    public class IngameCharacter
    {
        public int characterId;

        /// <summary>
        /// Folder name of the character's files under Audio/VoiceOver/&lt;language&gt; and
        /// Audio/Barks/&lt;language&gt;.
        /// </summary>
        public string fileName;

        /// <summary>
        /// Entity definition of the unit that represents the character in the world.
        /// </summary>
        public int correspondingUnit;
        public Gender gender;
    }

    public enum Gender
    {
        Male,
        Female,
    }
}
