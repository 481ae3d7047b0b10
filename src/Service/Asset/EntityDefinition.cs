namespace Service.Asset
{
    /// <summary>
    /// Holds an entity's components as boxed structs, so every lookup is a linear type test over
    /// the array.
    /// </summary>
    public partial class EntityDefinition
    {
        public object[] Components { get; private set; }
        public int ID { get; private set; }
        public ulong ecsEntityType { get; set; }
        public EntityDefinition(int id, object[] components, ulong ecsEntityType)
        {
            Components = components;
            ID = id;
            this.ecsEntityType = ecsEntityType;
        }

        /// <summary>
        /// Get a component on the entity. Added for compatibility with the previous implementation.
        /// </summary>
        /// <typeparam name="T">Component-type</typeparam>
        /// <param name="component">The component that is retrieved</param>
        /// <returns>True on success</returns>
        public bool GetComponent<T>(out T component) where T : struct
        {
            for (int i = 0; i < Components.Length; i++)
            {
                object c = Components[i];
                // Returns the first match; if the array holds two components of the same type, the
                // later one is never returned.
                if (c is T cc)
                {
                    component = cc;
                    return true;
                }
            }
            // When nothing matches, the out value is the default struct, so callers must check the
            // return value rather than the component.
            component = new T();
            return false;
        }

        /// <summary>
        /// HACK: Do not use.
        /// Replaces this entity's instance of the given component type.
        /// </summary>
        /// <typeparam name="T">Component-type</typeparam>
        /// <param name="component">The new component</param>
        /// <returns>True on success</returns>
        public bool _ReplaceComponent<T>(T component) where T : struct
        {
            for (int i = 0; i < Components.Length; i++)
            {
                if (Components[i] is T)
                {
                    // Writes into the shared array passed to the constructor, so anyone else
                    // holding that array sees the replacement too.
                    Components[i] = component;
                    return true;
                }
            }
            // Does not add a missing component; the array length never changes.
            return false;
        }

        public bool HasComponent<T>() where T : struct
        {
            for (int i = 0; i < Components.Length; i++)
            {
                if (Components[i] is T)
                    return true;
            }
            return false;
        }
    }
}
