namespace Data
{
    /// <summary>
    /// A profession as defined by a mod (entry of the IngameProfessions package).
    /// </summary>
    public class IngameProfession
    {
        public int professionID;
        public int categoryID;
        public UI ui = new UI();

        public class UI
        {
            public int namePluralLocaHash;

            /// <summary>
            /// Position of the profession in sorted lists; lower comes first.
            /// </summary>
            public int sorting;
        }
    }
}
