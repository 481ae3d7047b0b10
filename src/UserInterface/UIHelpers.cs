/*
 * Small math and layout helpers for UI code: bit counting, floored modulo for floats and ints, and
 * mapping a text anchor to a pivot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UserInterface
{
    public static partial class UIHelpers
    {
        private static Dictionary<System.Type, System.Array> enumValuesLUT = new Dictionary<Type, Array>();
        
        /// <summary>
        /// Tests the lowest bit and shifts right until no bits remain, so the loop runs at most 64
        /// times; e.g. 0b1011 counts 3 and 0 counts 0.
        /// </summary>
        public static int CountBits(ulong value) {
            int count = 0;

            while (value > 0) {
                if ((value & 1) == 1) {
                    count++;
                }
                value >>= 1;
            }

            return count;
        }

        public static float Modulo(float value, float baseValue)
        {
            // Floored modulo: the result takes the sign of baseValue, e.g. Modulo(-1.5f, 4) = -1.5
            // - 4 * Floor(-0.375) = 2.5.
            return value - (baseValue * Mathf.Floor(value/baseValue));
        }
        
        public static int Modulo(int value, int baseValue)
        {
            if (baseValue == 0) return 0;
            // C# % keeps the sign of value, so adding baseValue and taking % again maps negatives
            // into range, e.g. (-7 % 3 + 3) % 3 = 2.
            return (value % baseValue + baseValue) % baseValue;
        }

        public static Vector2 GetPivot(TextAnchor anchor)
        {
            // x is 0, 0.5 or 1 for left, center, right; y is 1, 0.5 or 0 for upper, middle, lower;
            // any other value stays at zero.
            Vector2 result = Vector2.zero;
            switch (anchor)
            {
                case TextAnchor.UpperLeft:
                    result = new Vector2(0,1);
                    break;
                case TextAnchor.UpperCenter:
                    result = new Vector2(0.5f,1);
                    break;
                case TextAnchor.UpperRight:
                    result = new Vector2(1,1);
                    break;
                case TextAnchor.MiddleLeft:
                    result = new Vector2(0,0.5f);
                    break;
                case TextAnchor.MiddleCenter:
                    result = new Vector2(0.5f,0.5f);
                    break;
                case TextAnchor.MiddleRight:
                    result = new Vector2(1,0.5f);
                    break;
                case TextAnchor.LowerLeft:
                    result = new Vector2(0,0);
                    break;
                case TextAnchor.LowerCenter:
                    result = new Vector2(0.5f,0);
                    break;
                case TextAnchor.LowerRight:
                    result = new Vector2(1,0);
                    break;
            }

            return result;
        }
        
    }
}
