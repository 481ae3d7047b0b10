/*
 * A 2D integer grid coordinate that can also serve as its own equality comparer. Equality compares
 * both x and y; hashes combine them with HashCode.Combine.
 */
using System;
using System.Collections.Generic;

namespace Service.CoarseGrid {
    // Grid pos struct (2D)
    public struct GridPos : IEqualityComparer<GridPos> {
        public int x;
        public int y;

        public GridPos(int x, int y) {
            this.x = x;
            this.y = y;
        }

        public bool Equals(GridPos x, GridPos y)
        {
            return x.x == y.x && x.y == y.y;
        }

        public bool Equals(GridPos other)
        {
            return other.x == x && other.y == y;
        }

        public override bool Equals(object obj)
        {
            // The unboxing cast throws for an object of another type.
            return Equals((GridPos) obj);
        }

        public int GetHashCode(GridPos obj)
        {
            return HashCode.Combine(obj.x, obj.y);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y);
        }

        public static bool operator ==(GridPos a, GridPos b){
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(GridPos a, GridPos b){
            return a.x != b.x || a.y != b.y;
        }
    }
}
