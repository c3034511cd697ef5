// Stand-in for UnityEngine.Rect and UnityEngine.Bounds: value types for the game's hit boxes and
// sprite sizes. Part of a plain engine stand-in that draws nothing.

namespace UnityEngine
{
    /// <summary>
    /// An axis-aligned rectangle from its corner (x, y) and its size.
    /// </summary>
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin
        {
            get { return x; }
        }

        public float xMax
        {
            get { return x + width; }
        }

        public float yMin
        {
            get { return y; }
        }

        public float yMax
        {
            get { return y + height; }
        }

        /// <summary>
        /// True when the two rectangles share some area; touching edges do not count.
        /// </summary>
        public bool Overlaps(Rect other)
        {
            return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
        }
    }

    /// <summary>
    /// An axis-aligned box from its center and its full size.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        /// <summary>
        /// Half the size.
        /// </summary>
        public Vector3 extents
        {
            get { return new Vector3(size.x / 2, size.y / 2, size.z / 2); }
        }
    }
}
