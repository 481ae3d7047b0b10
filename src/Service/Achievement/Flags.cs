/*
 * Bit set over an int, where item n is bit n, used to record which checklist items are done. Union
 * and Intersection combine two sets bitwise into new values, and Int and the implicit int
 * conversion expose the raw mask for storage.
 */
using System;
using UnityEngine;

namespace Service.Achievement {
    public struct Flags {
        int store;

        public Flags(int initialValue) {
            store = initialValue;
        }

        public bool IsSet(int item) {
            return (store & (1 << item)) != 0;
        }

        public void Set(int item) {
            store |= (1 << item);
        }

        public void Unset(int item) {
            store &= ~(1 << item);
        }

        public void Set(int item, bool value) {
            if(value) {
                Set(item);
            } else {
                Unset(item);
            }
        }

        public void SetAll(int num = 32) {
            // For num below 32 this sets the low num bits, e.g. num 5 gives 31.
            store = (1 << num) - 1;
        }

        public void UnsetAll() {
            store = 0;
        }

        public int Count() {
            int v = store;

            // Good old "trick" from https://stackoverflow.com/questions/109023
            int c;
            // Each pass clears the lowest set bit, so the loop runs once per set bit: 1011 takes
            // three passes.
            for (c = 0; v != 0; c++) {
                v &= v - 1; // clear the least significant bit set
            }

            return c;
        }

        public override string ToString() {
            // Prints from bit 30 down with leading zeros dropped, e.g. 5 gives "101" and an empty
            // set gives "0".
            int checker = 1 << 30;
            while(checker > 0 && ((store & checker) == 0)) {
                checker >>= 1;
            }
            if(checker == 0) {
                return "0";
            }

            string debugString = "";
            do {
                debugString += (store & checker) != 0 ? "1" : "0";
                checker >>= 1;
            } while(checker > 0);

            return debugString;
        }

        public int Int { get => store;
            set => store = value;
        }

        public static implicit operator int(Flags f) => f.store;

        public static Flags Union(Flags a, Flags b) {
            return new Flags(a.store | b.store);
        }

        public static Flags Intersection(Flags a, Flags b) {
            return new Flags(a.store & b.store);
        }
    }
}
