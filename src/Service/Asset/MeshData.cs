/*
 * Holds the Unity-side data for one mesh asset: opaque, cutout, decal, vegetation-opaque and
 * vegetation-leaves meshes, each next to a byte[][] of bone IDs, plus a GPU-compressed form,
 * bounds and compressed animation data. FromAsset builds an instance from a MeshAsset, and Dispose
 * destroys the Unity Mesh objects it holds.
 */
using UnityEngine;

using Assets;

namespace Service.Asset
{
    public class MeshData : System.IDisposable
    {
        public Assets.MeshAsset.GPUCompressedResult gpuCompressed;
        public Bounds bounds;

        public Mesh[] opaque;
        public byte[][] opaqueBoneIDs;

        public Mesh[] cutout;
        public byte[][] cutoutBoneIDs;

        public Mesh[] decal;
        public byte[][] decalBoneIDs;

        public Mesh[] vegetationOpaque;
        public byte[][] vegetationOpaqueBoneIDs;

        public Mesh[] vegetationLeaves;
        public byte[][] vegetationLeavesBoneIDs;

        public MeshAsset.MeshDataBlob.CompressedAnimationData animationData;
        public int ID
        {
            get;
            private set;
        }

        /// <summary>
        /// Converts the asset twice: ToUnity supplies the mesh arrays, bone IDs, animation data and
        /// ID, and ToGPUCompressed supplies the compressed result.
        /// </summary>
        public static MeshData FromAsset(MeshAsset meshAsset)
        {
            MeshAsset.UnityResult result = meshAsset.ToUnity();

            MeshData r = new MeshData
            {
                opaque = result.opaque,
                opaqueBoneIDs = result.opaqueBoneIDs,
                cutout = result.cutout,
                cutoutBoneIDs = result.cutoutBoneIDs,
                decal = result.decal,
                decalBoneIDs = result.decalBoneIDs,
                vegetationOpaque = result.vegetationOpaque,
                vegetationOpaqueBoneIDs = result.vegetationOpaqueBoneIDs,
                vegetationLeaves = result.vegetationLeaves,
                vegetationLeavesBoneIDs = result.vegetationLeavesBoneIDs,
                animationData = result.animationData,
                ID = result.id,
                gpuCompressed = meshAsset.ToGPUCompressed(),
            };

            // Bounds are read from the GPU-compressed result rather than the Unity result, so they
            // can only be set after the initializer has filled gpuCompressed.
            r.bounds = r.gpuCompressed.bounds;

            return r;
        }


        /// <summary>
        /// Only the Mesh objects in the five arrays are destroyed and those arrays cleared; the
        /// bone ID arrays, gpuCompressed and animationData are left untouched.
        /// </summary>
        public void Dispose()
        {
            for (int a = 0; a < opaque.Length; a++)
            {
                Object.Destroy(opaque[a]);
            }

            for (int a = 0; a < cutout.Length; a++)
            {
                Object.Destroy(cutout[a]);
            }

            for (int a = 0; a < decal.Length; a++)
            {
                Object.Destroy(decal[a]);
            }

            for (int a = 0; a < vegetationLeaves.Length; a++)
            {
                Object.Destroy(vegetationLeaves[a]);
            }

            for (int a = 0; a < vegetationOpaque.Length; a++)
            {
                Object.Destroy(vegetationOpaque[a]);
            }


            opaque = null;
            cutout = null;
            decal = null;
            vegetationLeaves = null;
            vegetationOpaque = null;
        }
    }
}
