/*
 * Plain data class holding fields of many primitive types, each with a fixed default.
 */
using System.Collections.Generic;
using UnityEngine;

namespace default_namespace {
    public class TestClazz {
        public int intValue = 1;
        public float floatValue = 2f;
        public string stringValue = "";

        bool boolValue2 = false;
        public bool boolValue1 = true;
        private List<TestClazz> listTest;
        
        /// <summary>
        /// Returns 0 for any arguments; the intValue parameter shadows the field of the same name.
        /// </summary>
        public int someFunc(int intValue = 10, float value = 1f) {
            return 0;
        }

        public short shortValue = 1;
        public ushort ushortValue = 1;
        public long longValue = 1;
        public ulong ulongValue = 1;
        public byte byteValue = 1;
        public byte byteValue2 = 1;
    }
}
