// The session glue of the game's code generator for [EZServiceData] classes: a new session's data store starts
// with a fresh instance of each of them, so the services find their data with Get<T>() from OnNewSession on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Generator
{
    public static class EZServiceDataStore
    {
        static List<Type> serviceDataTypes;

        /// <summary>
        /// Puts a new instance of every [EZServiceData] class (but the store's own class) into the store.
        /// </summary>
        public static void AddNewSessionData(Dictionary<Type, object> dataStore, Type storeType)
        {
            serviceDataTypes ??= FindServiceDataTypes();
            for (int i = 0; i < serviceDataTypes.Count; i++)
            {
                Type type = serviceDataTypes[i];
                if (type != storeType && !dataStore.ContainsKey(type))
                {
                    dataStore[type] = Activator.CreateInstance(type);
                }
            }
        }

        static List<Type> FindServiceDataTypes()
        {
            List<Type> types = new List<Type>();
            foreach (Type type in typeof(EZServiceDataStore).Assembly.GetTypes())
            {
                if (type.IsDefined(typeof(EZServiceDataAttribute), false) && !type.IsAbstract && !type.ContainsGenericParameters
                    && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null) != null)
                {
                    types.Add(type);
                }
            }
            return types;
        }
    }
}
