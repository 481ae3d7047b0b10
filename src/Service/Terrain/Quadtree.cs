/*
 * Builds a quadtree over a heightmap texture in which each node stores the highest terrain point
 * in its rectangle, and uses it to find how far along a ray the terrain's stacked bounding boxes
 * are first hit. The constructor takes the peak of the whole texture, then recursively splits it
 * into four quadrants down to a fixed depth, storing each quadrant's peak scaled by the terrain
 * height. The public Intersect maps a world ray into pixel coordinates for x and z, keeping y in
 * world height units. It then descends the tree keeping the smallest positive box distance and
 * converts that distance back to world units.
 */
using System.Diagnostics;

using UnityEngine;

namespace Service.Terrain
{
    public class Quadtree : System.IDisposable
    {
        private const int MAX_DEPTH = 10;

        /// <summary>
        /// A node's box spans its pixel rectangle in x and z and runs from zero up to maxHeight, in
        /// world height units; childNodeCount is 4 when childNodes is filled and 0 for leaves.
        /// </summary>
        private struct Node
        {
            public float maxHeight;

            public byte childNodeCount;

            public Node[] childNodes;
        }

        /// <summary>
        /// Texel coordinates; upperRight values are used as exclusive bounds, so width is
        /// upperRight.x minus lowerLeft.x.
        /// </summary>
        private struct Int2
        {
            public int x;

            public int y;

            public Int2(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        private Node root;

        private Texture2D heightmap;

        private float maxTerrainHeight;

        private int terrainSizeX;

        private int terrainSizeY;

        /// <summary>
        /// Half sizes use integer division and shift world positions so the terrain centre becomes
        /// the texture's corner; an odd size such as 1001 gives 500.
        /// </summary>
        private int halfTerrainSizeX;

        private int halfTerrainSizeY;

        public Quadtree(Texture2D heightmap, int terrainSizeX, int terrainSizeY, float maxTerrainHeight)
        {
            this.heightmap = heightmap;
            this.maxTerrainHeight = maxTerrainHeight;

            this.terrainSizeX = terrainSizeX;
            this.terrainSizeY = terrainSizeY;

            halfTerrainSizeX = terrainSizeX / 2;
            halfTerrainSizeY = terrainSizeY / 2;

            Stopwatch sw = new Stopwatch();
            sw.Start();

            this.root = new Node();

            Int2 lowerLeft = new Int2(0, 0);
            // The root covers the whole texture, so with a 512 texture and MAX_DEPTH 10 the tree
            // holds 1 + 4 + ... + 4^10 = 1,398,101 nodes.
            Int2 upperRight = new Int2(heightmap.width, heightmap.height);

            this.root.maxHeight = GetMaxHeight(lowerLeft, upperRight);
            CreateChildNodes(ref this.root, lowerLeft, upperRight, 0);

            sw.Stop();

            Framework.Logger.Log("Quadtree took " + sw.ElapsedMilliseconds + "ms");
        }

        public void Dispose()
        {
            this.heightmap = null;
        }

        public float Intersect(Vector3 rayOrigin, Vector3 rayDir)
        {
            // After the shift, x and z are scaled from world units to pixels; for example a 1000
            // unit terrain on a 512 texture maps world x -500 to 0 and world x 0 to 256.
            rayOrigin.x += halfTerrainSizeX;
            rayOrigin.z += halfTerrainSizeY;

            Vector3 rayTarget = rayOrigin + rayDir;

            rayOrigin.x *= heightmap.width / ((float)terrainSizeX);
            rayOrigin.z *= heightmap.height / ((float)terrainSizeY);

            rayTarget.x *= heightmap.width / ((float)terrainSizeX);
            rayTarget.z *= heightmap.height / ((float)terrainSizeY);
            Vector3 pixelDelta = rayTarget - rayOrigin;
            // Ratio of world length to mixed-space length of the same direction; with rayDir
            // (1,0,0) and the scale above, pixelDelta is (0.512,0,0) and worldPerUnit is about
            // 1.953.
            float worldPerUnit = rayDir.magnitude / pixelDelta.magnitude;
            rayDir = pixelDelta.normalized;

            Int2 lowerLeft = new Int2(0, 0);
            Int2 upperRight = new Int2(heightmap.width, heightmap.height);

            float t = Intersect(rayOrigin, rayDir, this.root, lowerLeft, upperRight);

            // The recursive search returns float.MaxValue when a node's box is hit but none of its
            // children are, so that value is treated as a miss like a non-positive one.
            if(t > 0 && t != float.MaxValue) {
                // Converts mixed-space distance back to world units using the ratio of the world
                // direction length to the scaled direction length.
                return t * worldPerUnit;
            }

            return -1;
        }

        /// <summary>
        /// Tests the node's box first and only descends into the four children when the ray hits it
        /// with a positive distance, returning the smallest positive child distance or
        /// float.MaxValue if none qualifies.
        /// </summary>
        private float Intersect(Vector3 rayOrigin, Vector3 rayDir, Node node, Int2 lowerLeft, Int2 upperRight)
        {
            Vector3 minBounds = new Vector3(lowerLeft.x, 0, lowerLeft.y);
            Vector3 maxBounds = new Vector3(upperRight.x, node.maxHeight, upperRight.y);
            float t = AABBIntersection(rayOrigin, rayDir, minBounds, maxBounds);

            if (t > 0)
            {
                if (node.childNodeCount > 0)
                {
                    t = float.MaxValue;
                    float temp;

                    // inside
                    // further subdivide
                    int halfResX = (upperRight.x - lowerLeft.x) / 2;
                    int halfResY = (upperRight.y - lowerLeft.y) / 2;
                    Int2 childLowerLeft = lowerLeft;
                    // Children are visited in the same order CreateChildNodes fills them:
                    // lower-left, lower-right, upper-left, upper-right in texel coordinates.
                    Int2 childUpperRight = new Int2(childLowerLeft.x + halfResX, childLowerLeft.y + halfResY);
                    temp = Intersect(rayOrigin, rayDir, node.childNodes[0], childLowerLeft, childUpperRight);
                    if (temp > 0 && temp < t) t = temp;

                    childLowerLeft = new Int2(lowerLeft.x + halfResX, lowerLeft.y);
                    childUpperRight = new Int2(childLowerLeft.x + halfResX, childLowerLeft.y + halfResY);
                    temp = Intersect(rayOrigin, rayDir, node.childNodes[1], childLowerLeft, childUpperRight);
                    if (temp > 0 && temp < t) t = temp;

                    childLowerLeft = new Int2(lowerLeft.x, lowerLeft.y + halfResY);
                    childUpperRight = new Int2(childLowerLeft.x + halfResX, childLowerLeft.y + halfResY);
                    temp = Intersect(rayOrigin, rayDir, node.childNodes[2], childLowerLeft, childUpperRight);
                    if (temp > 0 && temp < t) t = temp;

                    childLowerLeft = new Int2(lowerLeft.x + halfResX, lowerLeft.y + halfResY);
                    childUpperRight = new Int2(childLowerLeft.x + halfResX, childLowerLeft.y + halfResY);
                    temp = Intersect(rayOrigin, rayDir, node.childNodes[3], childLowerLeft, childUpperRight);
                    if (temp > 0 && temp < t) t = temp;

                    return t;
                }
                else
                {
                    // inside
					return t;
                }
            }
            else
            {
                // outside
                return t;
            }
		}

        /// <summary>
        /// Slab test: for each axis it finds the distances to the box's two planes, orders them,
        /// then takes the latest entry and earliest exit; for a box from (0,0,0) to (2,2,2), origin
        /// (-1,-1,-1) and direction (1,1,1), tNear is 1 and tFar is 3, so it returns 1.
        /// </summary>
        private float AABBIntersection(Vector3 rayOrigin, Vector3 rayDir, Vector3 lowerLeft, Vector3 upperRight)
        {
            Vector3 tMin = (lowerLeft - rayOrigin);
            tMin.x /= rayDir.x;
            tMin.y /= rayDir.y;
            tMin.z /= rayDir.z;

            Vector3 tMax = (upperRight - rayOrigin);
            tMax.x /= rayDir.x;
            tMax.y /= rayDir.y;
            tMax.z /= rayDir.z;

            Vector3 t1;
            t1.x = Mathf.Min(tMin.x, tMax.x);
            t1.y = Mathf.Min(tMin.y, tMax.y);
            t1.z = Mathf.Min(tMin.z, tMax.z);

            Vector3 t2;
            t2.x = Mathf.Max(tMin.x, tMax.x);
            t2.y = Mathf.Max(tMin.y, tMax.y);
            t2.z = Mathf.Max(tMin.z, tMax.z);

            float tNear = Mathf.Max(Mathf.Max(t1.x, t1.y), t1.z);
            float tFar = Mathf.Min(Mathf.Min(t2.x, t2.y), t2.z);

            // Exit before entry means the ray passes beside the box.
            if(tFar < tNear) {
                return -1;
            }

            // A non-positive tNear means the origin is inside the box or past its entry, so the
            // exit distance is returned instead.
            return tNear > 0 ? tNear : tFar;
        }

        /*
         * Quadtree subdivision, not optimal for picking performance
         */
        private void CreateChildNodes(ref Node parent, Int2 lowerLeft, Int2 upperRight, int depth)
        {
            // exit subdivision
            if (depth == MAX_DEPTH)
            {
                return;
            }

            // Depth counts levels below the root, so calls at depths 0 to 9 create children and
            // nodes at depth 10 stay leaves.
            depth++;

            parent.childNodes = new Node[4];
            parent.childNodeCount = 4;

            // Integer halving shrinks a 512 wide root to 256, 128 and so on at each level.
            int halfResX = (upperRight.x - lowerLeft.x) / 2;
            int halfResY = (upperRight.y - lowerLeft.y) / 2;
            
            Int2 childLowerLeft = lowerLeft;
            Int2 childUpperRight = new Int2(childLowerLeft.x + halfResX, childLowerLeft.y + halfResY);

            // Taking a ref into the array lets the recursive call fill the child in place; a copy
            // of the struct would leave the stored child without its children.
            ref Node node0 = ref parent.childNodes[0];
            node0.maxHeight = GetMaxHeight(childLowerLeft, childUpperRight);
            CreateChildNodes(ref node0, childLowerLeft, childUpperRight, depth);

            childLowerLeft = new Int2(lowerLeft.x + halfResX, lowerLeft.y);
            childUpperRight = new Int2(childLowerLeft.x + halfResX, childLowerLeft.y + halfResY);

            ref Node node1 = ref parent.childNodes[1];
            node1.maxHeight = GetMaxHeight(childLowerLeft, childUpperRight);
            CreateChildNodes(ref node1, childLowerLeft, childUpperRight, depth);

            childLowerLeft = new Int2(lowerLeft.x, lowerLeft.y + halfResY);
            childUpperRight = new Int2(childLowerLeft.x + halfResX, childLowerLeft.y + halfResY);

            ref Node node2 = ref parent.childNodes[2];
            node2.maxHeight = GetMaxHeight(childLowerLeft, childUpperRight);
            CreateChildNodes(ref node2, childLowerLeft, childUpperRight, depth);

            childLowerLeft = new Int2(lowerLeft.x + halfResX, lowerLeft.y + halfResY);
            childUpperRight = new Int2(childLowerLeft.x + halfResX, childLowerLeft.y + halfResY);

            ref Node node3 = ref parent.childNodes[3];
            node3.maxHeight = GetMaxHeight(childLowerLeft, childUpperRight);
            CreateChildNodes(ref node3, childLowerLeft, childUpperRight, depth);
        }

		private float GetMaxHeight(Int2 lowerLeft, Int2 upperRight)
		{
            int width = upperRight.x - lowerLeft.x;
            int height = upperRight.y - lowerLeft.y;

            // GetPixels returns the rectangle's pixels, so each node rereads its whole area; this
            // is where most of the logged construction time goes.
            Color[] pixels = heightmap.GetPixels(lowerLeft.x, lowerLeft.y, width, height);
 
            // Starting at zero means an all-black region yields height zero; only the red channel
            // is read, and it is scaled so that r 0.5 with maxTerrainHeight 200 gives 100.
            float max = 0;
            for (int i = 0; i < pixels.Length;i++)
            {
                float r = pixels[i].r;
                if (r > max)
                {
                    max = r;
                }
            }

            return max * maxTerrainHeight;
		}
	}
}
