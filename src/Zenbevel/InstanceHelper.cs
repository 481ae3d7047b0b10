namespace Zenbevel
{
    /// <summary>
    /// Makes new instances of existing objects.
    /// </summary>
    public static class InstanceHelper
    {
        private static readonly System.Reflection.MethodInfo memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        /// <summary>
        /// A new object of the original's type with every field copied from it. Objects that the
        /// fields refer to are not copied; fields the copy must own (non-serialized caches, say)
        /// have to be rebuilt by the caller.
        /// </summary>
        public static T GetNewInstance<T>(T original) where T : class
        {
            if (original == null)
            {
                return null;
            }

            return (T)memberwiseClone.Invoke(original, null);
        }
    }
}
