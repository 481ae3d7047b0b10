/*
 * Keeps render data for each instance on the CPU and mirrors it into GPU buffers that indirect
 * drawing reads: a transform matrix, a mesh index and a packed misc word per instance ID. Callers
 * get IDs from AddInstance, change data with UpdateTRS, UpdateScale and the Set methods, and
 * release IDs with RemoveInstance, which pushes the ID onto a reuse stack. Each change is written
 * to the CPU array and its ID is queued in a patch set. Tick then does one of two things. If
 * growth marked the data dirty, it uploads whole arrays. Otherwise it uploads only the queued
 * entries and records compute dispatches into the given CommandBuffer that scatter them into the
 * full GPU buffers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Service.Render.Indirect
{
    internal sealed class InstanceData : IDisposable
    {
        /// <summary>
        /// One entry of the mesh-index patch upload: the instance to change and the mesh index to
        /// write. Size() gives the 8-byte stride handed to GraphicsBuffer, so field order and types
        /// must match what the patch kernel reads.
        /// </summary>
        private struct PatchInstanceToMeshIndexData
        {
            public uint instanceID;
            public int meshID;

            public static int Size() { return sizeof(uint) + sizeof(int); }
        }
        /// <summary>
        /// One TRS patch entry. Size() is 4 bytes of ID plus 64 bytes for the 16 matrix floats, 68
        /// bytes in total, and is used as the patch buffer stride.
        /// </summary>
        private struct PatchTRSData
        {
            public uint instanceID;
            public Matrix4x4 trs;

            public static int Size() { return sizeof(uint) + 16 * sizeof(float); }
        }

        /// <summary>
        /// One misc patch entry that pairs an instance ID with its full packed misc word, at an
        /// 8-byte stride.
        /// </summary>
        private struct PatchMiscBufferData
        {
            public uint instanceID;
            public uint data;

            public PatchMiscBufferData(uint instanceID, uint data)
            {
                this.instanceID = instanceID;
                this.data = data;
            }

            public static int Size() { return sizeof(uint) + sizeof(uint); }
        }

        /// <summary>
        /// Threads per group assumed for every patch dispatch: the group count is the patch count
        /// divided by 64, rounded up. The same value of 64 is also passed as the TRS buffer stride,
        /// which equals the byte size of one Matrix4x4.
        /// </summary>
        private const int MAX_PATCH_GPU_THREADS = 64;
        private ComputeShader patchInstanceCS;
        private int patchTRSKernel;
        private int patchDrawCommandIndexKernel;
        private int patchMiscKernel;


        /// <summary>
        /// High-water mark of IDs handed out. It only grows, in GetInstanceID, and only Dispose
        /// resets it, so removed IDs stay counted and are reused instead.
        /// </summary>
        private int currentInstanceCount;

        public int CurrentInstanceCount => currentInstanceCount;

        /// <summary>
        /// Stack of released IDs, with recycledInstanceIDCount as its top. The hash mirrors its
        /// contents so the update methods can reject a released ID with a set lookup.
        /// </summary>
        private uint[] recycledInstanceID = new uint[0];
        private uint recycledInstanceIDCount;
        private HashSet<uint> recycledInstanceIDHash = new HashSet<uint>();

        // Instance ID to mesh meta index
        private int[] instanceToMeshMeta;

        // Instance ID to mesh index buffer
        private GraphicsBuffer instanceToMeshBuffer;
        public GraphicsBuffer InstanceToMeshBuffer => instanceToMeshBuffer;
        private int[] instanceToMesh;


        // PatchInstanceMeshIndex
        private PatchInstanceToMeshIndexData[] patchInstanceToMeshBufferData;

        /// <summary>
        /// IDs whose mesh index changed since the last Tick. It is a set, so an ID changed several
        /// times is uploaded once.
        /// </summary>
        private HashSet<uint> patchInstanceToMeshIDs;

        /// <summary>
        /// Capacity in elements of patchInstanceToMeshBuffer, so Tick knows when the GPU patch
        /// buffer must be recreated.
        /// </summary>
        private int patchInstanceMeshIndexBufferLength;
        private GraphicsBuffer patchInstanceToMeshBuffer;

        // TRS

        // Transform TRS GraphicsBuffer
        private GraphicsBuffer trsBuffer;
        public GraphicsBuffer TrsBuffer => trsBuffer;

        /// <summary>
        /// CPU copy of every instance matrix, indexed by instance ID and grown in steps of 512 by
        /// AddInstance.
        /// </summary>
        private Matrix4x4[] trsBufferData;

        //PatchTRS
        private PatchTRSData[] patchTRSBufferData;
        private HashSet<uint> patchTRSIDs;

        private int patchTRSBufferLength;
        private GraphicsBuffer patchTRSBuffer;
        private bool _trsDataDirty;

        /// <summary>
        /// Set when the CPU arrays were resized, which means the GPU buffers are too small and must
        /// be replaced by a full upload of both matrices and mesh indices. Setting it to true
        /// discards the queued TRS and mesh-index patches, since the full upload already contains
        /// them. Setting it to false clears nothing.
        /// </summary>
        private bool TrsDataDirty
        {
            get => _trsDataDirty;
            set
            {
                if (value)
                {
                    patchInstanceToMeshIDs.Clear();
                    patchTRSIDs.Clear();
                }
                _trsDataDirty = value;
            }
        }


        // MISC 
        // (7 bits progress, bits 25-31)
        // (4 bits alpha, bits 5-8)
        // (highlighting color, from bit 2) is the stencil mask value
        // (1 bit build building, bit 1)
        // (1 bit highlight, bit 0)


        private GraphicsBuffer miscDataBuffer;
        public GraphicsBuffer MiscDataBuffer => miscDataBuffer;
        /// <summary>
        /// CPU copy of one packed misc word per instance ID, kept the same length as trsBufferData
        /// and instanceToMesh.
        /// </summary>
        private uint[] miscDataBufferData;

        private GraphicsBuffer patchMiscBuffer;
        private PatchMiscBufferData[] patchMiscBufferData;
        /// <summary>
        /// IDs whose misc word changed since the last Tick.
        /// </summary>
        private HashSet<uint> patchMiscBuffer_InstanceIDs = new HashSet<uint>();

        /// <summary>
        /// Same pattern as TrsDataDirty for the misc buffer: true forces a full upload in Tick and
        /// drops the queued misc patches.
        /// </summary>
        private bool MiscDataDirty
        {
            get => _miscDataDirty;
            set
            {
                if (value)
                {
                    patchMiscBuffer_InstanceIDs.Clear();
                }
                _miscDataDirty = value;
            }
        }
        private bool _miscDataDirty;




        /// <summary>
        /// Starts with empty arrays, so the first AddInstance takes the growth path and marks
        /// everything dirty, and the first Tick creates the GPU buffers with a full upload. Loads
        /// the patch compute shader from Resources and looks up its three kernels once.
        /// </summary>
        public InstanceData()
        {
            trsBufferData = new Matrix4x4[0];
            miscDataBufferData = new uint[0];
            instanceToMesh = new int[0];

            patchTRSIDs = new HashSet<uint>();
            patchTRSBufferData = new PatchTRSData[0];

            patchInstanceToMeshIDs = new HashSet<uint>();
            patchInstanceToMeshBufferData = new PatchInstanceToMeshIndexData[0];

            patchMiscBufferData = new PatchMiscBufferData[0];

            instanceToMeshMeta = new int[0];

            patchInstanceCS = Resources.Load<ComputeShader>("Shaders/Compute/IndirectRendering/PatchInstance");

            patchTRSKernel = patchInstanceCS.FindKernel("CSPatchTRS");
            patchDrawCommandIndexKernel = patchInstanceCS.FindKernel("CSPatchInstanceMeshIndex");
            patchMiscKernel = patchInstanceCS.FindKernel("CSPatchMisc");
        }



        #region Add Object Functions


        /// <summary>
        /// Buffer creation and SetData happen immediately, while the patch dispatches are only
        /// recorded into cBuffer. The patches reach the full GPU buffers only once that command
        /// buffer is executed.
        /// </summary>
        public void Tick(CommandBuffer cBuffer)
        {
            if (TrsDataDirty)
            {
                // Upload all buffers in full

                TrsDataDirty = false;

                // A GPU buffer is recreated only when the CPU array has outgrown it. A larger
                // existing buffer is reused and overwritten from the start.
                if ((trsBuffer == null || trsBufferData.Length > trsBuffer.count))
                {
                    DisposeBuffer(trsBuffer);
                    trsBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, trsBufferData.Length, MAX_PATCH_GPU_THREADS);
                }
                trsBuffer.SetData(trsBufferData);

                if ((instanceToMeshBuffer == null || instanceToMesh.Length > instanceToMeshBuffer.count))
                {
                    DisposeBuffer(instanceToMeshBuffer);
                    instanceToMeshBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, instanceToMesh.Length, sizeof(int));
                }
                instanceToMeshBuffer.SetData(instanceToMesh);
            }
            else
            {
                // Upload delta changes
                // TRS
                if (patchTRSIDs.Count > 0)
                {
                    // The staging array only grows, and then to exactly the number of queued IDs.
                    // The GPU patch buffer below is recreated whenever that length passes the
                    // recorded capacity.
                    if (patchTRSIDs.Count > patchTRSBufferData.Length)
                    {
                        patchTRSBufferData = new PatchTRSData[patchTRSIDs.Count];
                    }

                    int i = 0;
                    // HashSet order is arbitrary, but each entry carries its own ID. The matrix is
                    // read from trsBufferData at Tick time, so several updates to one ID within a
                    // frame send only the latest.
                    foreach (var trsID in patchTRSIDs)
                    {
                        ref var data = ref patchTRSBufferData[i];
                        data.instanceID = trsID;
                        data.trs = trsBufferData[trsID];

                        i++;
                    }



                    if (patchTRSBufferData.Length > patchTRSBufferLength)
                    {
                        // Resize
                        DisposeBuffer(patchTRSBuffer);
                        patchTRSBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, patchTRSBufferData.Length, PatchTRSData.Size());
                        patchTRSBufferLength = patchTRSBufferData.Length;
                    }

                    // Only the first Count entries are uploaded. Older entries beyond that, left
                    // from an earlier and larger patch, stay in the buffer.
                    patchTRSBuffer.SetData(patchTRSBufferData, 0, 0, patchTRSIDs.Count);

                    // Ceiling division: 130 queued IDs give (130 + 63) / 64 = 3 groups, 192
                    // threads in all, and the real count of 130 is passed separately in
                    // _MAX_TRS_PATCH_COUNT.
                    int groupsX = (patchTRSIDs.Count + MAX_PATCH_GPU_THREADS - 1) / MAX_PATCH_GPU_THREADS;

                    cBuffer.SetComputeIntParam(patchInstanceCS, "_MAX_TRS_PATCH_COUNT", patchTRSIDs.Count);
                    cBuffer.SetComputeBufferParam(patchInstanceCS, patchTRSKernel, "_PatchTRS", patchTRSBuffer);
                    cBuffer.SetComputeBufferParam(patchInstanceCS, patchTRSKernel, "_InstanceTRSBuffer", trsBuffer);
                    cBuffer.DispatchCompute(patchInstanceCS, patchTRSKernel, groupsX, 1, 1);
                }

                // PatchInstanceMeshIndex
                if (patchInstanceToMeshIDs.Count > 0)
                {
                    // Same staging scheme as the TRS patch, with mesh indices filled in from
                    // instanceToMesh.
                    if (patchInstanceToMeshIDs.Count > patchInstanceToMeshBufferData.Length)
                    {
                        patchInstanceToMeshBufferData = new PatchInstanceToMeshIndexData[patchInstanceToMeshIDs.Count];
                    }

                    int i = 0;
                    foreach (var instanceID in patchInstanceToMeshIDs)
                    {
                        ref var data = ref patchInstanceToMeshBufferData[i];
                        data.instanceID = instanceID;
                        data.meshID = instanceToMesh[ instanceID ];

                        i++;
                    }

                    
                    if (patchInstanceToMeshBufferData.Length > patchInstanceMeshIndexBufferLength)
                    {
                        DisposeBuffer(patchInstanceToMeshBuffer);
                        patchInstanceToMeshBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, patchInstanceToMeshBufferData.Length, PatchInstanceToMeshIndexData.Size());

                        patchInstanceMeshIndexBufferLength = patchInstanceToMeshBufferData.Length;
                    }

                    patchInstanceToMeshBuffer.SetData(patchInstanceToMeshBufferData, 0, 0, patchInstanceToMeshIDs.Count);

                    {
                        int groupsX = (patchInstanceToMeshIDs.Count + MAX_PATCH_GPU_THREADS - 1) / MAX_PATCH_GPU_THREADS;

                        cBuffer.SetComputeIntParam(patchInstanceCS, "_MAX_MESH_ID_PATCH_COUNT", patchInstanceToMeshIDs.Count);
                        cBuffer.SetComputeBufferParam(patchInstanceCS, patchDrawCommandIndexKernel, "_PatchMeshIndex", patchInstanceToMeshBuffer);
                        cBuffer.SetComputeBufferParam(patchInstanceCS, patchDrawCommandIndexKernel, "_InstanceToMesh", instanceToMeshBuffer);
                        cBuffer.DispatchCompute(patchInstanceCS, patchDrawCommandIndexKernel, groupsX, 1, 1);
                    }

                }
            }
            // Both sets are emptied whichever branch ran, so no patch carries over into the next
            // Tick.
            patchTRSIDs.Clear();
            patchInstanceToMeshIDs.Clear();
            



            // MISC
            if(MiscDataDirty)
            {
                MiscDataDirty = false;

                // As with TRS, the misc GPU buffer is recreated only when the CPU array outgrows
                // it.
                if ((miscDataBuffer == null || miscDataBufferData.Length > miscDataBuffer.count))
                {
                    DisposeBuffer(miscDataBuffer);
                    miscDataBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, miscDataBufferData.Length, sizeof(uint));
                }
                miscDataBuffer.SetData(miscDataBufferData);
            }
            else
            {
                if (patchMiscBuffer_InstanceIDs.Count > 0)
                {
                    // The misc staging array and its GPU buffer are resized together with 128
                    // spare entries. For example, 10 changed IDs allocate 138 slots, and up to 138
                    // changes then fit before the next reallocation.
                    if (patchMiscBuffer == null || patchMiscBuffer_InstanceIDs.Count > patchMiscBufferData.Length)
                    {
                        Array.Resize(ref patchMiscBufferData, patchMiscBuffer_InstanceIDs.Count + 128);

                        DisposeBuffer(patchMiscBuffer);
                        patchMiscBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, patchMiscBufferData.Length, PatchMiscBufferData.Size());
                    }

                    int i = 0;
                    foreach (var instanceIDMisc in patchMiscBuffer_InstanceIDs)
                    {
                        ref var data = ref patchMiscBufferData[i];
                        data.instanceID = instanceIDMisc;
                        data.data = miscDataBufferData[instanceIDMisc];

                        i++;
                    }

                    // Here i equals the set's Count, and only those entries are uploaded and
                    // dispatched.
                    patchMiscBuffer.SetData(patchMiscBufferData, 0, 0, i);

                    {
                        int groupsX = (i + MAX_PATCH_GPU_THREADS - 1) / MAX_PATCH_GPU_THREADS;

                        cBuffer.SetComputeIntParam(patchInstanceCS, "_MAX_MISC_PATCH_COUNT", i);
                        cBuffer.SetComputeBufferParam(patchInstanceCS, patchMiscKernel, "_PatchMisc", patchMiscBuffer);
                        cBuffer.SetComputeBufferParam(patchInstanceCS, patchMiscKernel, "_InstanceMiscDataBuffer", miscDataBuffer);
                        cBuffer.DispatchCompute(patchInstanceCS, patchMiscKernel, groupsX, 1, 1);
                    }

                }
            }
            // Cleared after both paths, like the TRS and mesh-index sets.
            patchMiscBuffer_InstanceIDs.Clear();
        }

        #endregion


        #region Internal Instance Functions

        /// <summary>
        /// Clears the misc data of the given instance and queues its ID for reuse
        /// </summary>
        private void MarkInstanceIDForRecycle(uint instanceID)
        {
            // Zeroing goes through PatchMisc, so a non-zero word is queued and the highlight,
            // build and progress bits of the removed instance are cleared on the GPU at the next
            // Tick.
            PatchMisc(instanceID, 0);

            // Grows the stack by 128 slots whenever it is full.
            if (recycledInstanceIDCount >= recycledInstanceID.Length)
            {
                Array.Resize(ref recycledInstanceID, (int)recycledInstanceIDCount + 128);
            }
            recycledInstanceID[recycledInstanceIDCount] = instanceID;
            recycledInstanceIDCount += 1;

            if (!recycledInstanceIDHash.Contains(instanceID))
            {
                recycledInstanceIDHash.Add(instanceID);
            }

        }

        /// <summary>
        /// Reuses the most recently released ID first, in last-in-first-out order. Only when none
        /// is free does it hand out the next never-used ID and raise currentInstanceCount. Example:
        /// with IDs 0-4 allocated, and 2 then 4 removed, the next two calls return 4 then 2.
        /// </summary>
        private uint GetInstanceID()
        {
            uint instanceID;

            if (recycledInstanceIDCount > 0)
            {
                recycledInstanceIDCount -= 1;
                instanceID = recycledInstanceID[recycledInstanceIDCount];
                // Removing the ID from the hash lets the update methods write to it again.
                recycledInstanceIDHash.Remove(instanceID);
            }
            else
            {
                instanceID = (uint)currentInstanceCount;
                currentInstanceCount += 1;
            }

            return instanceID;
        }

        #endregion

        #region External Instance Functions

        /// <summary>
        /// Returns the mesh meta index stored by AddInstance. A released ID is not checked here and
        /// still returns its last value.
        /// </summary>
        public int GetMeshMetaForInstance(uint instanceID)
        {
            return instanceToMeshMeta[instanceID];
        }

        /// <returns>Instance ID</returns>
        public uint AddInstance(ref IndirectRendering.MeshMeta meshMeta)
        {
            // A recycled ID keeps its old matrix in trsBufferData until UpdateTRS is called. Its
            // misc word was already zeroed on removal.
            uint instanceID = GetInstanceID();

            // instanceToMeshMeta is sized apart from the other arrays and grows by 65535 entries
            // when the ID reaches its length.
            if (instanceID >= instanceToMeshMeta.Length)
            {
                Array.Resize(ref instanceToMeshMeta, Math.Max(instanceToMeshMeta.Length + 65535, (int)instanceID));
            }
            instanceToMeshMeta[instanceID] = meshMeta.meshMetaIndex;

            // Capacity check for the three arrays mirrored on the GPU. With 512 slots and IDs
            // 0-511 in use, allocating ID 512 makes the count 513, so each array grows to 1024 and
            // both dirty flags force full uploads at the next Tick. Recycled IDs never trigger
            // growth because they do not raise the count.
            if (currentInstanceCount > trsBufferData.Length)
            {
                Array.Resize(ref trsBufferData, trsBufferData.Length + 512);
                Array.Resize(ref instanceToMesh, instanceToMesh.Length + 512);
                Array.Resize(ref miscDataBufferData, miscDataBufferData.Length + 512);

                TrsDataDirty = true;
                MiscDataDirty = true;
            }

            instanceToMesh[instanceID] = meshMeta.meshIndex;

            // While a full upload is pending, the ID need not be queued. Otherwise only the mesh
            // index is queued here, and the matrix waits for an UpdateTRS.
            if (!TrsDataDirty && !patchInstanceToMeshIDs.Contains(instanceID))
            {
                patchInstanceToMeshIDs.Add(instanceID);
            }

            return instanceID;
        }

        /// <summary>
        /// Rebuilds the instance matrix from position, rotation and a uniform scale. Calls for
        /// released IDs are ignored.
        /// </summary>
        public void UpdateTRS(uint instanceID, Vector3 position, Quaternion rotation, float scale)
        {
            if (recycledInstanceIDHash.Contains(instanceID))
            {
                return;
            }

            // The quaternion is rebuilt from its Euler angles before it is used.
            rotation = Quaternion.Euler(rotation.eulerAngles);

            Matrix4x4 matrix;
            if (rotation.x != 0 || rotation.y != 0 || rotation.z != 0 || rotation.w != 0)
            {
                matrix = Matrix4x4.TRS(position, rotation, new Vector3(scale, scale, scale));
            }
            else
            {
                // Rotation is zero, its a identity quat, so we can skip that expensive conversion
                matrix = Matrix4x4.TRS(position, Quaternion.identity, new Vector3(scale, scale, scale));
            }
            trsBufferData[instanceID] = matrix;

            // Queued unless a full upload is pending, which will carry the new matrix anyway.
            if (!TrsDataDirty && !patchTRSIDs.Contains(instanceID))
            {
                patchTRSIDs.Add(instanceID);
            }
        }

        /// <summary>
        /// Replaces only the scale of the stored matrix. Translation is read from the last column,
        /// rotation is rebuilt from the forward and up columns, and the matrix is then recomposed
        /// with a uniform scale.
        /// </summary>
        public void UpdateScale(uint instanceID, float scale)
        {
            if (recycledInstanceIDHash.Contains(instanceID))
            {
                return;
            }

            Matrix4x4 matrix = trsBufferData[instanceID];

            matrix = Matrix4x4.TRS(ExtractTranslationFromMatrix(ref matrix), ExtractRotationFromMatrix(ref matrix), new Vector3(scale, scale, scale));
            trsBufferData[instanceID] = matrix;

            if (!TrsDataDirty && !patchTRSIDs.Contains(instanceID))
            {
                patchTRSIDs.Add(instanceID);
            }
        }

        /// <summary>
        /// Translation sits in the fourth column of a TRS matrix.
        /// </summary>
        private Vector3 ExtractTranslationFromMatrix(ref Matrix4x4 matrix)
        {
            Vector3 translate;
            translate.x = matrix.m03;
            translate.y = matrix.m13;
            translate.z = matrix.m23;
            return translate;
        }
        /// <summary>
        /// Uses the third column as forward and the second as up. LookRotation only uses their
        /// directions, so a scale already in those columns does not change the result.
        /// </summary>
        private Quaternion ExtractRotationFromMatrix(ref Matrix4x4 matrix)
        {
            // This extract the rotation from the matrix, and returns the quat
            Vector3 forward;
            forward.x = matrix.m02;
            forward.y = matrix.m12;
            forward.z = matrix.m22;

            Vector3 upwards;
            upwards.x = matrix.m01;
            upwards.y = matrix.m11;
            upwards.z = matrix.m21;

            return Quaternion.LookRotation(forward, upwards);
        }

        /// <summary>
        /// Each axis scale is the length of the matching column. For a matrix built with uniform
        /// scale 2 and any rotation, this yields (2, 2, 2).
        /// </summary>
        private Vector3 ExtractScaleFromMatrix(ref Matrix4x4 matrix)
        {
            Vector3 scale;
            scale.x = new Vector4(matrix.m00, matrix.m10, matrix.m20, matrix.m30).magnitude;
            scale.y = new Vector4(matrix.m01, matrix.m11, matrix.m21, matrix.m31).magnitude;
            scale.z = new Vector4(matrix.m02, matrix.m12, matrix.m22, matrix.m32).magnitude;
            return scale;
        }


        /// <summary>
        /// Builds the new misc word from the current one and hands it to PatchMisc, which queues an
        /// upload only if the word changed.
        /// </summary>
        public void SetHighlighting(uint instanceID, bool enable, Components.HighlightingComponent.HighlightingColor color, float alpha)
        {
            if (recycledInstanceIDHash.Contains(instanceID))
            {
                return;
            }

            var data = miscDataBufferData[instanceID];

            if (enable)
            {
                data |= 1;  // activate the bit for highlighting

                data &= ~(0x7Fu << 2);  // Reset any existing highlighting color and alpha bits
                data |= (uint)color << 2;  // Set highlighting color bits

                // Example: alpha 1.0 gives 15 and alpha 0.5 gives 7, since 7.99995 is truncated.
                // Bits beyond the low four are masked off before the shift.
                data |= ((uint)(alpha * 15.9999f) & 0x0000000F) << 5; // Set alpha value 0-15 bits into the first 4 bits starting at 5th bit
            }
            else
            {
                // Disabling clears only bit 0 and leaves the colour and alpha bits as they were.
                data &= ~1u; // disable the highlight bit 
            }


            PatchMisc(instanceID, data);
        }


        /// <summary>
        /// Toggles bit 1 only and leaves the other fields of the word unchanged.
        /// </summary>
        public void SetBuildBuilding(uint instanceID, bool enable)
        {
            if (recycledInstanceIDHash.Contains(instanceID))
            {
                return;
            }

            var data = miscDataBufferData[instanceID];

            if (enable)
            {
                data |= 2;  // activate the bit for show as build building
            }
            else
            {
                data &= ~2u; // disable the bit 
            }


            PatchMisc(instanceID, data);
        }

        public void SetProgress(uint instanceID, float progress)
        {
            if (recycledInstanceIDHash.Contains(instanceID))
            {
                return;
            }

            // progress should go from the bit 25-31
            var data = miscDataBufferData[instanceID];


            // Keeps bits 0-24 and clears the 7 progress bits before the new value is written.
            data &= 0x1FFFFFF;

            // Progress is clamped to 0-1 and scaled to 0-127 with truncation, so 0.5 gives 63 and
            // 1.0 gives 127, which fills bits 25-31.
            data |= ((uint)(Math.Clamp(progress, 0.0f, 1.0f) * 127.0f)) << 25;

            PatchMisc(instanceID, data);
        }


        /// <summary>
        /// The single write path for misc words. It stores the word and queues the ID only when the
        /// value actually changes, so repeated identical sets cause no upload.
        /// </summary>
        private void PatchMisc(uint instanceID, uint newData)
        {
            if (newData != miscDataBufferData[instanceID])
            {
                miscDataBufferData[instanceID] = newData;

                if (!patchMiscBuffer_InstanceIDs.Contains(instanceID))
                {
                    patchMiscBuffer_InstanceIDs.Add(instanceID);
                }
            }
        }

        /// <summary>
        /// Only recycles the ID. The matrix and mesh index stay in their arrays, and
        /// currentInstanceCount is not reduced.
        /// </summary>
        public void RemoveInstance(uint instanceID)
        {
            MarkInstanceIDForRecycle(instanceID);
        }

        #endregion


        #region Dispose

        /// <summary>
        /// Releases and then disposes a buffer if one exists. The caller's field still points at
        /// it, so callers replace or abandon that field right after.
        /// </summary>
        private void DisposeBuffer(GraphicsBuffer buffer)
        {
            if (buffer != null)
            {
                buffer.Release();
                buffer.Dispose();
            }
        }

        /// <summary>
        /// Releases every GPU buffer and drops the CPU arrays and sets. Afterwards most members are
        /// null, so the object cannot be used again.
        /// </summary>
        public void Dispose()
        {
            currentInstanceCount = 0;

            recycledInstanceID = null;
            recycledInstanceIDHash.Clear();
            recycledInstanceIDHash = null;
            recycledInstanceIDCount = 0;

            instanceToMeshMeta = null;
            DisposeBuffer(instanceToMeshBuffer);
            instanceToMesh = null;

            patchInstanceToMeshBufferData = null;
            patchInstanceToMeshIDs.Clear();
            patchInstanceToMeshIDs = null;
            patchInstanceMeshIndexBufferLength = 0;
            DisposeBuffer(patchInstanceToMeshBuffer);

            DisposeBuffer(trsBuffer);
            trsBufferData = null;

            patchTRSBufferData = null;
            patchTRSIDs.Clear();
            patchTRSIDs = null;
            patchTRSBufferLength = 0;
            DisposeBuffer(patchTRSBuffer);
            _trsDataDirty = false;

            DisposeBuffer(miscDataBuffer);
            miscDataBufferData = null;

            DisposeBuffer(patchMiscBuffer);
            patchMiscBufferData = null;
            patchMiscBuffer_InstanceIDs.Clear();
            patchMiscBuffer_InstanceIDs = null;
            _miscDataDirty = false;
        }
        #endregion
    }
}
