/*
 * Builds large combined meshes by appending sub-mesh data into growing CPU arrays, then uploading
 * those arrays in full to GPU buffers after anything was added. MegaMeshBase holds indices,
 * positions, packed normal and tangent, UVs and optional packed bone IDs. MegaMeshOpaque adds a
 * misc word per vertex, MegaMeshCutout adds an alpha UV word, and the decal and vegetation classes
 * only forward to these add methods. Each derived add writes its extra arrays at
 * currentVertexCount before calling the base add, which advances the counts last, so all vertex
 * arrays stay aligned by vertex index.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace Service.Render.Indirect
{
    internal class MegaMeshBase : IDisposable
    {
        /// <summary>
        /// Set by every add and cleared at the end of the base UpdateIfDirty, after all its
        /// uploads.
        /// </summary>
        public bool isDirty;

        public GraphicsBuffer indexBuffer;
        /// <summary>
        /// Number of valid entries. The arrays are usually longer because they grow in large steps,
        /// and the spare tail is uploaded too.
        /// </summary>
        public int currentIndexCount;
        public int[] indexBufferData;
        
        public GraphicsBuffer vertexPositionBuffer;
        public int currentVertexCount;
        public Vector3[] vertexPositionBufferData;
        
        public GraphicsBuffer vertexUvBuffer;
        public uint[] vertexUvBufferData;

        public GraphicsBuffer vertexNormalAndTangentBuffer;
        public uint[] vertexNormalAndTangentBufferData;

        public GraphicsBuffer boneIDBuffer;
        /// <summary>
        /// Stays empty unless an animated add is used. Each entry then packs a bone byte in the low
        /// 8 bits and animationDataID above it.
        /// </summary>
        public uint[] boneIDBufferData;

        public MegaMeshBase()
        {
            indexBufferData = new int[0];
            vertexPositionBufferData = new Vector3[0];
            vertexUvBufferData = new uint[0];
            vertexNormalAndTangentBufferData = new uint[0];
            
            boneIDBufferData = new uint[0];
        }

        /// <summary>
        /// Releases each GPU buffer that was created. Derived classes extend this with their own
        /// buffers after calling it.
        /// </summary>
        public virtual void Dispose()
        {
            if (indexBuffer != null)
            {
                indexBuffer.Release();
                indexBuffer.Dispose();
            }
            if (vertexPositionBuffer != null)
            {
                vertexPositionBuffer.Release();
                vertexPositionBuffer.Dispose();
            }
            if (vertexUvBuffer != null)
            {
                vertexUvBuffer.Release();
                vertexUvBuffer.Dispose();
            }
            if (vertexNormalAndTangentBuffer != null)
            {
                vertexNormalAndTangentBuffer.Release();
                vertexNormalAndTangentBuffer.Dispose();
            }
            
            if (boneIDBuffer != null)
            {
                boneIDBuffer.Release();
                boneIDBuffer.Dispose();;
            }
        }


        /// <summary>
        /// Re-uploads every array in full when dirty. A buffer is recreated only when its array has
        /// outgrown it; otherwise it is overwritten from the start.
        /// </summary>
        public virtual void UpdateIfDirty()
        {
            if (isDirty)
            {
                if ((indexBuffer == null || indexBufferData.Length > indexBuffer.count))
                {
                    DisposeBuffer(indexBuffer);
                    // An Index-target buffer with a 4-byte stride, so the indices are 32-bit.
                    indexBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Index, indexBufferData.Length, sizeof(int));
                }
                indexBuffer.SetData(indexBufferData);

                if ((vertexPositionBuffer == null || vertexPositionBufferData.Length > vertexPositionBuffer.count))
                {
                    DisposeBuffer(vertexPositionBuffer);
                    vertexPositionBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, vertexPositionBufferData.Length, 3 * sizeof(float));
                }
                vertexPositionBuffer.SetData(vertexPositionBufferData);

                // Normal buffer
                if ((vertexNormalAndTangentBuffer == null || vertexNormalAndTangentBufferData.Length > vertexNormalAndTangentBuffer.count))
                {
                    DisposeBuffer(vertexNormalAndTangentBuffer);
                    vertexNormalAndTangentBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, vertexNormalAndTangentBufferData.Length, sizeof(uint));
                }
                vertexNormalAndTangentBuffer.SetData(vertexNormalAndTangentBufferData);

                // UV buffer
                if ((vertexUvBuffer == null || vertexUvBufferData.Length > vertexUvBuffer.count))
                {
                    DisposeBuffer(vertexUvBuffer);
                    vertexUvBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, vertexUvBufferData.Length, sizeof(uint));
                }
                vertexUvBuffer.SetData(vertexUvBufferData);

                // Skipped when no animated data was ever added, so non-animated meshes never
                // create a bone buffer.
                if (boneIDBufferData.Length > 0)
                {
                    if ((boneIDBuffer == null || boneIDBufferData.Length > boneIDBuffer.count))
                    {
                        DisposeBuffer(boneIDBuffer);
                        boneIDBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, boneIDBufferData.Length, sizeof(uint));
                    }
                    boneIDBuffer.SetData(boneIDBufferData);
                }

                
                isDirty = false;
            }
        }

        #region Add Functions
        /// <summary>
        /// Appends one sub-mesh. Indices are copied unchanged, not offset by currentVertexCount, so
        /// each stored index stays relative to the first vertex of its own sub-mesh.
        /// _normalAndTangent and _uv must each hold at least one entry per position.
        /// </summary>
        protected void AddBase(int[] _indices, Vector3[] _position, uint[] _normalAndTangent, uint[] _uv)
        {
            int indexLength = _indices.Length;
            int vertexLength = _position.Length;

            // Resize buffers if needed
            if(currentIndexCount + indexLength >= indexBufferData.Length){
                // Grows to the current count plus the larger of the incoming length and 65535.
                Array.Resize(ref indexBufferData, currentIndexCount + Math.Max(indexLength, 65535));
            }
            Array.Copy(_indices, 0, indexBufferData, currentIndexCount, indexLength);

            // The three vertex arrays grow together to the same size. Example: from empty, adding
            // 300 vertices resizes them to 65535. Later, with 65400 in use, adding 200 gives 65600
            // >= 65535, so the new size is 65400 + 65535 = 130935.
            if (currentVertexCount + vertexLength >= vertexPositionBufferData.Length)
            {
                int newSize = currentVertexCount + Math.Max(vertexLength, 65535);
                Array.Resize(ref vertexPositionBufferData, newSize);
                Array.Resize(ref vertexNormalAndTangentBufferData, newSize);
                Array.Resize(ref vertexUvBufferData, newSize);
            }

            Array.Copy(_position, 0, vertexPositionBufferData, currentVertexCount, vertexLength);
            Array.Copy(_normalAndTangent, 0, vertexNormalAndTangentBufferData, currentVertexCount, vertexLength);
            Array.Copy(_uv, 0, vertexUvBufferData, currentVertexCount, vertexLength);

            // Counts advance only after every copy, which is why derived adds write their own
            // arrays at currentVertexCount before calling this.
            currentIndexCount += indexLength;
            currentVertexCount += vertexLength;
            isDirty = true;
        }

        /// <summary>
        /// Writes bone IDs for the new vertices at currentVertexCount before AddBase moves the
        /// count on. The bone array is grown against its own length, since earlier non-animated
        /// adds leave it shorter than the position array.
        /// </summary>
        protected void AddBaseAnimation(int[] _indices, Vector3[] _position, uint[] _normalAndTangent, uint[] _uv, byte[] _boneIDs, int animationDataID)
        {
            int vertexLength = _position.Length;

            // Resize buffers if needed
            if (currentVertexCount + vertexLength >= boneIDBufferData.Length)
            {
                int newSize = currentVertexCount + Math.Max(vertexLength, 65535);
                Array.Resize(ref boneIDBufferData, newSize); // Important for animation data missmatch
            }

            // Write bone ids
            for (int i = 0; i < _boneIDs.Length; i++)
            {
                // Packs the bone byte in bits 0-7 and animationDataID from bit 8: bone 3 with
                // animation 5 gives 3 | (5 << 8) = 1283.
                boneIDBufferData[currentVertexCount + i] = _boneIDs[i] | (uint)(animationDataID << 8);
            }

            // Add the base data
            AddBase(_indices, _position, _normalAndTangent, _uv);
        }
        #endregion

        protected void DisposeBuffer(GraphicsBuffer buffer)
        {
            if(buffer != null)
            {
                buffer.Release();
                buffer.Dispose();
            }
        }
    }


    internal class MegaMeshOpaque : MegaMeshBase
    {
        public GraphicsBuffer vertexMiscBuffer;
        public uint[] vertexMiscBufferData;

        public MegaMeshOpaque()
        {
            vertexMiscBufferData = new uint[0];
        }

        public override void Dispose()
        {
            base.Dispose();
            if (vertexMiscBuffer != null)
            {
                vertexMiscBuffer.Release();
                vertexMiscBuffer.Dispose();
            }
        }


        /// <summary>
        /// isDirty is checked here before the base call because the base clears it. The misc upload
        /// then always follows the base uploads within the same dirty pass.
        /// </summary>
        public override void UpdateIfDirty()
        {
            if (isDirty)
            {
                base.UpdateIfDirty();

                // Misc buffer
                if ((vertexMiscBuffer == null || vertexMiscBufferData.Length > vertexMiscBuffer.count))
                {
                    DisposeBuffer(vertexMiscBuffer);
                    // A stride of 4 holds one uint per vertex.
                    vertexMiscBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, vertexMiscBufferData.Length, 4);
                }
                vertexMiscBuffer.SetData(vertexMiscBufferData);
            }
        }

        #region Add Functions

        /// <summary>
        /// Grows the misc array on the same test, and to the same size, as AddBase uses for the
        /// position array, so both stay the same length. The misc data is copied before AddBase
        /// advances currentVertexCount.
        /// </summary>
        public void AddOpaque(int[] _indices, Vector3[] _position, uint[] _normalAndTangent, uint[] _uv, uint[] _misc)
        {
            int vertexLength = _position.Length;
            if (currentVertexCount + vertexLength >= vertexPositionBufferData.Length)
            {
                int newSize = currentVertexCount + Math.Max(vertexLength, 65535);
                Array.Resize(ref vertexMiscBufferData, newSize);
            }

            Array.Copy(_misc, 0, vertexMiscBufferData, currentVertexCount, vertexLength);

            AddBase(_indices, _position, _normalAndTangent, _uv);
        }

        /// <summary>
        /// Same as AddOpaque, but ends in AddBaseAnimation, so bone IDs are written as well.
        /// </summary>
        public void AddOpaqueAnimation(int[] _indices, Vector3[] _position, uint[] _normalAndTangent, uint[] _uv, uint[] _misc, byte[] _boneID, int animationDataID)
        {
            int vertexLength = _position.Length;
            if (currentVertexCount + vertexLength >= vertexPositionBufferData.Length)
            {
                int newSize = currentVertexCount + Math.Max(vertexLength, 65535);
                Array.Resize(ref vertexMiscBufferData, newSize);
            }

            Array.Copy(_misc, 0, vertexMiscBufferData, currentVertexCount, vertexLength);

            AddBaseAnimation(_indices, _position, _normalAndTangent, _uv, _boneID, animationDataID);
        }
        #endregion
    }


    internal class MegaMeshCutout : MegaMeshOpaque
    {
        public GraphicsBuffer alphaUVBuffer;
        public uint[] alphaUVBufferData;

        public MegaMeshCutout()
        {
            alphaUVBufferData = new uint[0];
        }

        public override void Dispose()
        {
            base.Dispose();
            if (alphaUVBuffer != null)
            {
                alphaUVBuffer.Release();
                alphaUVBuffer.Dispose();
            }
        }

        /// <summary>
        /// Chains through the opaque and base uploads, then uploads the alpha UV words in the same
        /// dirty pass.
        /// </summary>
        public override void UpdateIfDirty()
        {

            if (isDirty)
            {
                base.UpdateIfDirty();

                if ((alphaUVBuffer == null || alphaUVBufferData.Length > alphaUVBuffer.count))
                {
                    DisposeBuffer(alphaUVBuffer);
                    alphaUVBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, alphaUVBufferData.Length, 4);
                }
                alphaUVBuffer.SetData(alphaUVBufferData);
            }
        }

        /// <summary>
        /// The alpha UV array grows against its own length with the same formula as the other
        /// vertex arrays. It is written at currentVertexCount before AddOpaque moves the count.
        /// </summary>
        public void AddCutout(int[] _indices, Vector3[] _position, uint[] _normalAndTangent, uint[] _uv, uint[] _misc, uint[] _alphaUV)
        {
            int vertexLength = _position.Length;
            if (currentVertexCount + vertexLength >= alphaUVBufferData.Length)
            {
                int newSize = currentVertexCount + Math.Max(vertexLength, 65535);
                Array.Resize(ref alphaUVBufferData, newSize);
            }

            Array.Copy(_alphaUV, 0, alphaUVBufferData, currentVertexCount, vertexLength);

            AddOpaque(_indices, _position, _normalAndTangent, _uv, _misc);
        }

        public void AddCutoutAnimation(int[] _indices, Vector3[] _position, uint[] _normalAndTangent, uint[] _uv, uint[] _misc, uint[] _alphaUV, byte[] _boneIDs, int animationDataID)
        {
            int vertexLength = _position.Length;
            if (currentVertexCount + vertexLength >= alphaUVBufferData.Length)
            {
                int newSize = currentVertexCount + Math.Max(vertexLength, 65535);
                Array.Resize(ref alphaUVBufferData, newSize);
            }

            Array.Copy(_alphaUV, 0, alphaUVBufferData, currentVertexCount, vertexLength);

            AddOpaqueAnimation(_indices, _position, _normalAndTangent, _uv, _misc, _boneIDs, animationDataID);
        }
    }

    /// <summary>
    /// Stores decals with the same layout as cutout meshes; its add methods only forward.
    /// </summary>
    internal class MegaMeshDecal : MegaMeshCutout
    {
        public MegaMeshDecal() { }

        public void AddDecal(int[] _indices, Vector3[] _position, uint[] _normalAndTangent, uint[] _uv, uint[] _misc, uint[] _alphaUV)
        {
            AddCutout(_indices, _position, _normalAndTangent, _uv, _misc, _alphaUV);
        }

        public void AddDecalAnimation(int[] _indices, Vector3[] _position, uint[] _normalAndTangent, uint[] _uv, uint[] _misc, uint[] _alphaUV, byte[] _boneID, int animationDataID)
        {
            AddCutoutAnimation(_indices, _position, _normalAndTangent, _uv, _misc, _alphaUV, _boneID, animationDataID);
        }
    }


    /// <summary>
    /// Uses the same buffers as MegaMeshOpaque; its add method forwards to AddOpaque.
    /// </summary>
    internal class MegaMeshVegetationOpaque : MegaMeshOpaque
    {
        public MegaMeshVegetationOpaque() { }


        public void AddVegetationOpaque(int[] _indices, Vector3[] _position, uint[] _normalAndTangent, uint[] _uv, uint[] _misc)
        {
            AddOpaque(_indices, _position, _normalAndTangent, _uv, _misc);
        }
    }


    /// <summary>
    /// Uses the same buffers as MegaMeshOpaque; its add method forwards to AddOpaque.
    /// </summary>
    internal class MegaMeshVegetationLeaves : MegaMeshOpaque
    {
        public MegaMeshVegetationLeaves() { }

        public void AddVegetationLeaves(int[] _indices, Vector3[] _position, uint[] _normalAndTangent, uint[] _uv, uint[] _misc)
        {
            AddOpaque(_indices, _position, _normalAndTangent, _uv, _misc);
        }
    }
}
