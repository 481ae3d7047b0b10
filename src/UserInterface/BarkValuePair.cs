namespace UserInterface
{
    /// <summary>
    /// A settler bark and the value (health, happiness, ...) that decides whether it is said.
    /// </summary>
    public struct BarkValuePair
    {
        public int bark;
        public float value;
    }
}
