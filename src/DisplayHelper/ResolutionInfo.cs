using System;

namespace DisplayHelper
{
    /// <summary>
    /// A screen resolution and the ID it is chosen by.
    /// </summary>
    public class ResolutionInfo
    {
        public int width;
        public int height;
        public int resolutionID;

        public ResolutionInfo(int width, int height, int resolutionID)
        {
            this.width = width;
            this.height = height;
            this.resolutionID = resolutionID;
        }
    }

    /// <summary>
    /// A value that orders against other values of its kind, e.g. a refresh rate.
    /// </summary>
    public interface IComparableValue<T> : IComparable<IComparableValue<T>>
    {
        T Value { get; }
    }
}
