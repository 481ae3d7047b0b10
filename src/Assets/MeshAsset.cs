using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Rendering;

namespace Assets
{
    /// <summary>
    /// One mesh file (.msh): the parts of a model per render layer (opaque, cutout, decal,
    /// vegetation opaque, vegetation leaves) with their packed vertex streams, and the baked bone
    /// animation of animated models.
    /// </summary>
    public class MeshAsset : IDisposable
    {
        public int id;
        public string stringID;
        public MeshDataBlob blob;

        /// <summary>
        /// Vertex layout of the opaque and vegetation meshes: position, then the packed normal and
        /// tangent, the packed uv and the packed misc channel (one uint each).
        /// </summary>
        public static readonly VertexAttributeDescriptor[] opaqueLayout =
        {
            new VertexAttributeDescriptor(VertexAttribute.Position, VertexAttributeFormat.Float32, 3),
            new VertexAttributeDescriptor(VertexAttribute.TexCoord0, VertexAttributeFormat.UInt32, 1),
            new VertexAttributeDescriptor(VertexAttribute.TexCoord1, VertexAttributeFormat.UInt32, 1),
            new VertexAttributeDescriptor(VertexAttribute.TexCoord2, VertexAttributeFormat.UInt32, 1),
        };

        /// <summary>
        /// Vertex layout of the cutout meshes: the opaque layout plus the packed alpha uv.
        /// </summary>
        public static readonly VertexAttributeDescriptor[] cutoutLayout =
        {
            new VertexAttributeDescriptor(VertexAttribute.Position, VertexAttributeFormat.Float32, 3),
            new VertexAttributeDescriptor(VertexAttribute.TexCoord0, VertexAttributeFormat.UInt32, 1),
            new VertexAttributeDescriptor(VertexAttribute.TexCoord1, VertexAttributeFormat.UInt32, 1),
            new VertexAttributeDescriptor(VertexAttribute.TexCoord2, VertexAttributeFormat.UInt32, 1),
            new VertexAttributeDescriptor(VertexAttribute.TexCoord3, VertexAttributeFormat.UInt32, 1),
        };

        /// <summary>
        /// Decals share the cutout layout.
        /// </summary>
        public static readonly VertexAttributeDescriptor[] decalLayout = cutoutLayout;

        /// <summary>
        /// Leaves share the opaque layout, so opaque and leaves meshes can be merged into one
        /// vertex buffer.
        /// </summary>
        public static readonly VertexAttributeDescriptor[] vegetationLeavesLayout = opaqueLayout;

        /// <summary>
        /// Lets mesh tools move vertices without knowing the rest of the vertex layout.
        /// </summary>
        public interface IPositionAccessor
        {
            void GetPosition(ref float x, ref float y, ref float z);
            void SetPosition(float x, float y, float z);
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VertexDataOpaque : IPositionAccessor
        {
            public float x;
            public float y;
            public float z;
            public uint normalAndTangent;
            public uint uv;
            public uint misc;

            public void GetPosition(ref float x, ref float y, ref float z)
            {
                x = this.x;
                y = this.y;
                z = this.z;
            }

            public void SetPosition(float x, float y, float z)
            {
                this.x = x;
                this.y = y;
                this.z = z;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VertexDataCutout : IPositionAccessor
        {
            public float x;
            public float y;
            public float z;
            public uint normalAndTangent;
            public uint uv;
            public uint misc;
            public uint alphaUV;

            public void GetPosition(ref float x, ref float y, ref float z)
            {
                x = this.x;
                y = this.y;
                z = this.z;
            }

            public void SetPosition(float x, float y, float z)
            {
                this.x = x;
                this.y = y;
                this.z = z;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VertexDataDecal : IPositionAccessor
        {
            public float x;
            public float y;
            public float z;
            public uint normalAndTangent;
            public uint uv;
            public uint misc;
            public uint alphaUV;

            public void GetPosition(ref float x, ref float y, ref float z)
            {
                x = this.x;
                y = this.y;
                z = this.z;
            }

            public void SetPosition(float x, float y, float z)
            {
                this.x = x;
                this.y = y;
                this.z = z;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VertexDataVegetationLeaves : IPositionAccessor
        {
            public float x;
            public float y;
            public float z;
            public uint normalAndTangent;
            public uint uv;
            public uint misc;

            public void GetPosition(ref float x, ref float y, ref float z)
            {
                x = this.x;
                y = this.y;
                z = this.z;
            }

            public void SetPosition(float x, float y, float z)
            {
                this.x = x;
                this.y = y;
                this.z = z;
            }
        }

        /// <summary>
        /// The stored form of a model.
        /// </summary>
        public class MeshDataBlob
        {
            public Part[] opaque;
            public Part[] cutout;
            public Part[] decal;
            public Part[] vegetationOpaque;
            public Part[] vegetationLeaves;

            /// <summary>
            /// Null for models without bones.
            /// </summary>
            public CompressedAnimationData animationData;

            /// <summary>
            /// One sub-mesh: a triangle list over packed vertex streams of equal length. alphaUV
            /// is only set for cutout and decal parts, boneIDs (one bone per vertex) only for
            /// animated models.
            /// </summary>
            public class Part
            {
                public string name;
                public int[] indices;
                public Vector3[] position;
                public uint[] normalAndTangent;
                public uint[] uv;
                public uint[] misc;
                public uint[] alphaUV;
                public byte[] boneIDs;
            }

            /// <summary>
            /// Baked bone animation: every clip is a run of samples, and every sample holds one
            /// matrix per bone, so the matrix of bone b in sample s is
            /// matrices[s * matricesPerSample + b].
            /// </summary>
            public class CompressedAnimationData
            {
                public AnimationMeta[] animations;
                public CompressedGPUMatrix[] matrices;
                public int matricesPerSample;

                /// <summary>
                /// The bone that carried items are attached to.
                /// </summary>
                public byte attachmentBoneID;

                public struct AnimationMeta
                {
                    /// <summary>
                    /// The clip's ID across all models (the hash of the animation name).
                    /// </summary>
                    public int uid;
                    public int startIndexSample;
                    public int sampleCount;

                    /// <summary>
                    /// Ground speed that matches the clip's steps; 0 when the clip does not move.
                    /// </summary>
                    public float pathfinderSpeed;
                }

                /// <summary>
                /// A bone pose as the GPU reads it: translation and rotation quaternion.
                /// </summary>
                [StructLayout(LayoutKind.Sequential)]
                public struct CompressedGPUMatrix
                {
                    public float tx;
                    public float ty;
                    public float tz;
                    public float rx;
                    public float ry;
                    public float rz;
                    public float rw;

                    /// <summary>
                    /// Size in bytes of one matrix in a GPU buffer.
                    /// </summary>
                    public static int Size()
                    {
                        return Marshal.SizeOf<CompressedGPUMatrix>();
                    }

                    public void Get(ref Vector3 translation, ref Quaternion rotation)
                    {
                        translation = new Vector3(tx, ty, tz);
                        rotation = new Quaternion(rx, ry, rz, rw);
                    }
                }

                /// <summary>
                /// Index of the clip with the given UID in this model's clip list, -1 if the model
                /// has no such clip.
                /// </summary>
                public int GetAnimationIndexForUID(int uid)
                {
                    if (animations == null)
                    {
                        return -1;
                    }

                    for (int i = 0; i < animations.Length; i++)
                    {
                        if (animations[i].uid == uid)
                        {
                            return i;
                        }
                    }

                    return -1;
                }

                public AnimationMeta GetAnimationMetaByIndex(int index)
                {
                    return animations[index];
                }
            }
        }

        /// <summary>
        /// The model as Unity meshes, one per part and layer; the bone IDs of part i are in the
        /// matching ...BoneIDs[i] (null for parts without bones).
        /// </summary>
        public struct UnityResult
        {
            public int id;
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
            public MeshDataBlob.CompressedAnimationData animationData;
        }

        /// <summary>
        /// The model as the indirect renderer uploads it: the packed streams of every part, and
        /// the bounds of all parts together. A layer the model does not have is null.
        /// </summary>
        public class GPUCompressedResult
        {
            public Bounds bounds;
            public CompressedBase[] opaque;
            public CompressedBase[] cutout;
            public CompressedBase[] decal;
            public CompressedBase[] vegetationOpaque;
            public CompressedBase[] vegetationLeaves;
            public MeshDataBlob.CompressedAnimationData animationData;

            public class CompressedBase
            {
                public int[] indices;
                public Vector3[] position;
                public uint[] normalAndTangent;
                public uint[] uv;
                public uint[] misc;
                public uint[] alphaUV;
            }

            /// <summary>
            /// The part of an animated model, with the bone of every vertex.
            /// </summary>
            public class CompressedBoneBase : CompressedBase
            {
                public byte[] boneIDs;
            }
        }

        public static MeshAsset FromStream(Stream stream)
        {
            return AssetJson.FromStream<MeshAsset>(stream);
        }

        public UnityResult ToUnity()
        {
            UnityResult result = new UnityResult
            {
                id = id,
                animationData = blob.animationData,
            };

            result.opaque = CreateMeshes(blob.opaque, opaqueLayout, CreateOpaqueVertices, out result.opaqueBoneIDs);
            result.cutout = CreateMeshes(blob.cutout, cutoutLayout, CreateCutoutVertices, out result.cutoutBoneIDs);
            result.decal = CreateMeshes(blob.decal, decalLayout, CreateDecalVertices, out result.decalBoneIDs);
            result.vegetationOpaque = CreateMeshes(blob.vegetationOpaque, opaqueLayout, CreateOpaqueVertices,
                out result.vegetationOpaqueBoneIDs);
            result.vegetationLeaves = CreateMeshes(blob.vegetationLeaves, vegetationLeavesLayout,
                CreateVegetationLeavesVertices, out result.vegetationLeavesBoneIDs);

            return result;
        }

        public GPUCompressedResult ToGPUCompressed()
        {
            GPUCompressedResult result = new GPUCompressedResult
            {
                animationData = blob.animationData,
                opaque = Compress(blob.opaque),
                cutout = Compress(blob.cutout),
                decal = Compress(blob.decal),
                vegetationOpaque = Compress(blob.vegetationOpaque),
                vegetationLeaves = Compress(blob.vegetationLeaves),
            };

            // Bounds of every vertex of every layer.
            bool hasVertex = false;
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;
            foreach (MeshDataBlob.Part[] layer in new[] { blob.opaque, blob.cutout, blob.decal, blob.vegetationOpaque, blob.vegetationLeaves })
            {
                if (layer == null)
                {
                    continue;
                }

                foreach (MeshDataBlob.Part part in layer)
                {
                    Encapsulate(part.position, ref hasVertex, ref min, ref max);
                }
            }

            result.bounds = new Bounds((min + max) * 0.5f, max - min);
            return result;
        }

        /// <summary>
        /// The Unity meshes made from ToUnity stay alive; only the asset lets go of its data.
        /// </summary>
        public void Dispose()
        {
            blob = null;
        }

        private static void Encapsulate(Vector3[] positions, ref bool hasVertex, ref Vector3 min, ref Vector3 max)
        {
            if (positions == null)
            {
                return;
            }

            for (int i = 0; i < positions.Length; i++)
            {
                if (!hasVertex)
                {
                    min = max = positions[i];
                    hasVertex = true;
                }
                else
                {
                    min = Vector3.Min(min, positions[i]);
                    max = Vector3.Max(max, positions[i]);
                }
            }
        }

        private static GPUCompressedResult.CompressedBase[] Compress(MeshDataBlob.Part[] parts)
        {
            if (parts == null || parts.Length == 0)
            {
                return null;
            }

            var compressed = new GPUCompressedResult.CompressedBase[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                MeshDataBlob.Part part = parts[i];
                GPUCompressedResult.CompressedBase c = part.boneIDs != null
                    ? new GPUCompressedResult.CompressedBoneBase { boneIDs = part.boneIDs }
                    : new GPUCompressedResult.CompressedBase();
                c.indices = part.indices;
                c.position = part.position;
                c.normalAndTangent = part.normalAndTangent;
                c.uv = part.uv;
                c.misc = part.misc;
                c.alphaUV = part.alphaUV;
                compressed[i] = c;
            }

            return compressed;
        }

        private static Mesh[] CreateMeshes<TVertexData>(MeshDataBlob.Part[] parts, VertexAttributeDescriptor[] layout,
            Func<MeshDataBlob.Part, TVertexData[]> createVertices, out byte[][] boneIDs) where TVertexData : struct
        {
            if (parts == null)
            {
                boneIDs = new byte[0][];
                return new Mesh[0];
            }

            Mesh[] meshes = new Mesh[parts.Length];
            boneIDs = new byte[parts.Length][];

            for (int i = 0; i < parts.Length; i++)
            {
                MeshDataBlob.Part part = parts[i];
                TVertexData[] vertices = createVertices(part);

                bool hasVertex = false;
                Vector3 min = Vector3.zero;
                Vector3 max = Vector3.zero;
                Encapsulate(part.position, ref hasVertex, ref min, ref max);
                Bounds bounds = new Bounds((min + max) * 0.5f, max - min);

                Mesh mesh = new Mesh
                {
                    name = part.name ?? "",
                };
                mesh.SetVertexBufferParams(vertices.Length, layout);
                mesh.SetVertexBufferData(vertices, 0, 0, vertices.Length);
                mesh.SetIndexBufferParams(part.indices.Length, IndexFormat.UInt32);
                mesh.SetIndexBufferData(part.indices, 0, 0, part.indices.Length);
                mesh.subMeshCount = 1;
                mesh.SetSubMesh(0, new SubMeshDescriptor
                {
                    baseVertex = 0,
                    indexStart = 0,
                    indexCount = part.indices.Length,
                    topology = MeshTopology.Triangles,
                    bounds = bounds,
                }, MeshUpdateFlags.DontRecalculateBounds);
                mesh.bounds = bounds;

                meshes[i] = mesh;
                boneIDs[i] = part.boneIDs;
            }

            return meshes;
        }

        private static VertexDataOpaque[] CreateOpaqueVertices(MeshDataBlob.Part part)
        {
            var vertices = new VertexDataOpaque[part.position.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = new VertexDataOpaque
                {
                    x = part.position[i].x,
                    y = part.position[i].y,
                    z = part.position[i].z,
                    normalAndTangent = part.normalAndTangent[i],
                    uv = part.uv[i],
                    misc = part.misc[i],
                };
            }

            return vertices;
        }

        private static VertexDataVegetationLeaves[] CreateVegetationLeavesVertices(MeshDataBlob.Part part)
        {
            var vertices = new VertexDataVegetationLeaves[part.position.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = new VertexDataVegetationLeaves
                {
                    x = part.position[i].x,
                    y = part.position[i].y,
                    z = part.position[i].z,
                    normalAndTangent = part.normalAndTangent[i],
                    uv = part.uv[i],
                    misc = part.misc[i],
                };
            }

            return vertices;
        }

        private static VertexDataCutout[] CreateCutoutVertices(MeshDataBlob.Part part)
        {
            var vertices = new VertexDataCutout[part.position.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = new VertexDataCutout
                {
                    x = part.position[i].x,
                    y = part.position[i].y,
                    z = part.position[i].z,
                    normalAndTangent = part.normalAndTangent[i],
                    uv = part.uv[i],
                    misc = part.misc[i],
                    alphaUV = part.alphaUV[i],
                };
            }

            return vertices;
        }

        private static VertexDataDecal[] CreateDecalVertices(MeshDataBlob.Part part)
        {
            var vertices = new VertexDataDecal[part.position.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = new VertexDataDecal
                {
                    x = part.position[i].x,
                    y = part.position[i].y,
                    z = part.position[i].z,
                    normalAndTangent = part.normalAndTangent[i],
                    uv = part.uv[i],
                    misc = part.misc[i],
                    alphaUV = part.alphaUV[i],
                };
            }

            return vertices;
        }
    }
}
