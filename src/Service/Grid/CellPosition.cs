using System;

namespace Service.Grid
{
    /// <summary>
    /// A cell of the building grid. x runs along world x and y along world z, so north is +y and
    /// east is +x.
    /// </summary>
    public struct CellPosition : IEquatable<CellPosition>
    {
        public int x;
        public int y;

        public CellPosition(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public CellPosition North => new CellPosition(x, y + 1);

        public CellPosition South => new CellPosition(x, y - 1);

        public CellPosition East => new CellPosition(x + 1, y);

        public CellPosition West => new CellPosition(x - 1, y);

        public static CellPosition operator +(CellPosition a, CellPosition b) => new CellPosition(a.x + b.x, a.y + b.y);

        public static CellPosition operator -(CellPosition a, CellPosition b) => new CellPosition(a.x - b.x, a.y - b.y);

        public bool Equals(CellPosition other) => x == other.x && y == other.y;

        public override bool Equals(object obj) => obj is CellPosition other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(x, y);
    }
}
