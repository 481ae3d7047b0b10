/*
 * Records GPU culling and draw-list compaction for indirect rendering into a command buffer, using
 * one compute shader with five kernels. Each Cull call first resets per-mesh instance counts, then
 * resets the draw-command counters for each shader type, culls every instance, computes
 * per-draw-command offsets for each shader type, and finally writes per-shader lists mapping draw
 * indices to instance IDs. The kernels share the per-mesh count, culling and offset buffers, so
 * they depend on the order in which they are recorded. Buffers owned here grow when the mesh or
 * instance count rises, and the per-shader lists are returned to the caller.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

namespace Service.Render.Indirect
{
    internal sealed class IndirectCulling : System.IDisposable
    {
        /// <summary>
        /// Work per thread group: dispatch counts divide element counts by these and round up.
        /// </summary>
        private const int MAX_MESH_GPU_THREADS = 64;
        private const int MAX_DRAW_COMMAND_THREADS = 64;
        private const int MAX_INSTANCE_GPU_THREADS = 64;


        /// <summary>
        /// These hold the counts from the previous Cull call and drive the growth checks.
        /// </summary>
        private int currentInstanceCount = 0;
        private int currentMeshCount = 0;
        private int shaderTypeCount = 0;

        private GraphicsBuffer instancesPerMeshBuffer;
        /// <summary>
        /// One entry per shader type, two uints per draw command.
        /// </summary>
        private GraphicsBuffer[] drawCommandInstanceOffsetAndCountBuffer; //per shader
        private GraphicsBuffer cullingBuffer;
        /// <summary>
        /// One single-uint buffer per shader type, created once in the constructor.
        /// </summary>
        private GraphicsBuffer[] instanceCountBuffer;
        private GraphicsBuffer[] drawIndexToInstanceBuffer; //per shader

        private ComputeShader cullCS;
        private int csResetInstancesPerMeshKernel;
        private int csResetInstancesPerBatchKernel;
        private int csCullingKernel;
        private int csCalculateOffsetsKernel;
        private int csCreateMultiDrawIndicesKernel;

        /// <summary>
        /// The kernel indices are looked up once here. The mesh-, instance- and draw-command-sized
        /// buffers stay null until the first Cull allocates them.
        /// </summary>
        public IndirectCulling(int shaderTypeCount)
        {
            this.shaderTypeCount = shaderTypeCount;
            cullCS = Resources.Load<ComputeShader>("Shaders/Compute/IndirectRendering/IndirectCulling");
            csResetInstancesPerMeshKernel = cullCS.FindKernel("CSResetInstancesPerMesh");
            csResetInstancesPerBatchKernel = cullCS.FindKernel("CSResetInstancesPerBatch");
            csCullingKernel = cullCS.FindKernel("CSCulling");
            csCalculateOffsetsKernel = cullCS.FindKernel("CSCalculateOffsets");
            csCreateMultiDrawIndicesKernel = cullCS.FindKernel("CSCreateMultiDrawIndices");



            instanceCountBuffer = new GraphicsBuffer[this.shaderTypeCount];
            for(int i = 0; i < shaderTypeCount; i++)
                instanceCountBuffer[i] = new GraphicsBuffer(GraphicsBuffer.Target.Structured, 1, sizeof(uint));

            drawIndexToInstanceBuffer = new GraphicsBuffer[this.shaderTypeCount];

            //This dude needs to change size later on
            //Even if one dude has a value over 0, then we need to resize all buffers.
            drawCommandInstanceOffsetAndCountBuffer = new GraphicsBuffer[this.shaderTypeCount];
        }

        public void Dispose()
        {
            DisposeBuffer(this.instancesPerMeshBuffer);
            DisposeBuffer(this.cullingBuffer);

            if (drawCommandInstanceOffsetAndCountBuffer != null)
            {
                for(int i = 0; i < drawCommandInstanceOffsetAndCountBuffer.Length; i++)
                {
                    DisposeBuffer(drawCommandInstanceOffsetAndCountBuffer[i]);
                }
                drawCommandInstanceOffsetAndCountBuffer = null;
            }

            if (drawIndexToInstanceBuffer != null)
            {
                for (int i = 0; i < drawIndexToInstanceBuffer.Length; i++)
                {
                    DisposeBuffer(drawIndexToInstanceBuffer[i]);
                }
                drawIndexToInstanceBuffer = null;
            }

            if (instanceCountBuffer != null)
            {
                for (int i = 0; i < instanceCountBuffer.Length; i++)
                {
                    DisposeBuffer(instanceCountBuffer[i]);
                }
                instanceCountBuffer = null;
            }
        }

        /// <summary>
        /// drawCommandCount, drawCommandsBuffer and meshToDrawCommandBuffer must each have an entry
        /// for every shader type. Only the buffers bound to the kernels are used; nothing is read
        /// back on the CPU.
        /// </summary>
        public GraphicsBuffer[] Cull(CommandBuffer cBuffer, int instanceCount, int meshCount, GraphicsBuffer[] drawCommandsBuffer, int[] drawCommandCount,
                                     GraphicsBuffer instanceToMeshBuffer, GraphicsBuffer instanceTRSBuffer, GraphicsBuffer shadersPerMeshBuffer, GraphicsBuffer[] meshToDrawCommandBuffer)
        {
            if (meshCount > currentMeshCount)
            {
                currentMeshCount = meshCount;

                // Recreated, not copied: earlier contents are dropped, which is acceptable because
                // every pass resets these buffers before using them.
                DisposeBuffer(instancesPerMeshBuffer);
                instancesPerMeshBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, currentMeshCount, sizeof(uint));

                for (int i = 0; i < drawCommandInstanceOffsetAndCountBuffer.Length; i++)
                {
                    DisposeBuffer(drawCommandInstanceOffsetAndCountBuffer[i]);
                    // The offset buffers are sized by draw-command count but resized only when the
                    // mesh count grows. A shader type with no draw commands still gets a
                    // one-element buffer.
                    if(drawCommandCount[i] > 0)
                        drawCommandInstanceOffsetAndCountBuffer[i] = new GraphicsBuffer(GraphicsBuffer.Target.Structured, drawCommandCount[i], sizeof(uint) * 2);
                    else
                        drawCommandInstanceOffsetAndCountBuffer[i] = new GraphicsBuffer(GraphicsBuffer.Target.Structured, 1, sizeof(uint) * 2);
                }
            }
            // From here on currentMeshCount holds this call's count, not the allocated size, so a
            // later call reallocates whenever its count exceeds the previous call's.
            currentMeshCount = meshCount;

            if(instanceCount > currentInstanceCount)
            {
                currentInstanceCount = instanceCount;

                for (int i = 0; i < drawIndexToInstanceBuffer.Length; i++)
                {
                    DisposeBuffer(drawIndexToInstanceBuffer[i]);
                    drawIndexToInstanceBuffer[i] = new GraphicsBuffer(GraphicsBuffer.Target.Structured, currentInstanceCount, sizeof(uint));
                }

                DisposeBuffer(cullingBuffer);
                cullingBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, currentInstanceCount, sizeof(uint));
            }
            // Same rule as the mesh count: the next growth check compares against this call's
            // instance count.
            currentInstanceCount = instanceCount;

            // Ceiling division: 130 meshes give (130 + 63) / 64 = 3 groups.
            int uniqueMeshThreadGroupSize = (currentMeshCount + (MAX_MESH_GPU_THREADS - 1)) / MAX_MESH_GPU_THREADS;
            int instanceThreadGroupSize = (currentInstanceCount + (MAX_INSTANCE_GPU_THREADS - 1)) / MAX_INSTANCE_GPU_THREADS;

            // Values set on the command buffer apply to the dispatches recorded after them, so
            // each kernel sees the most recent value.
            cBuffer.SetComputeIntParam(cullCS,   "_MAX_MESHES",        meshCount);
            cBuffer.SetComputeIntParam(cullCS,   "_MAX_INSTANCES",     currentInstanceCount);


            cBuffer.SetComputeBufferParam(cullCS, csResetInstancesPerMeshKernel, "_InstancesPerMesh", instancesPerMeshBuffer);
            // Clears the per-mesh instance counts before culling refills them.
            cBuffer.DispatchCompute(cullCS,       csResetInstancesPerMeshKernel, uniqueMeshThreadGroupSize, 1, 1);

            for (int i = 0; i < shaderTypeCount; i++)
            {
                if(drawCommandCount[i] > 0)
                {
                    int drawCommandThreadGroupSize = (drawCommandCount[i] + (MAX_DRAW_COMMAND_THREADS - 1)) / MAX_DRAW_COMMAND_THREADS;
                    // _MAX_DRAW_COMMANDS is set again for each shader type just before its
                    // dispatch, because they share one shader parameter.
                    cBuffer.SetComputeIntParam(cullCS,   "_MAX_DRAW_COMMANDS", drawCommandCount[i]);
                    cBuffer.SetComputeBufferParam(cullCS, csResetInstancesPerBatchKernel, "_DrawCommands", drawCommandsBuffer[i]);
                    cBuffer.SetComputeBufferParam(cullCS, csResetInstancesPerBatchKernel, "_InstanceCount", instanceCountBuffer[i]);
                    cBuffer.SetComputeBufferParam(cullCS, csResetInstancesPerBatchKernel, "_DrawCommandInstanceOffsetAndCount", drawCommandInstanceOffsetAndCountBuffer[i]);
                    cBuffer.DispatchCompute(cullCS,       csResetInstancesPerBatchKernel, drawCommandThreadGroupSize, 1, 1);
                }
            }

            cBuffer.SetComputeBufferParam(cullCS, csCullingKernel, "_CullingBuffer", cullingBuffer);
            cBuffer.SetComputeBufferParam(cullCS, csCullingKernel, "_InstancesPerMesh", instancesPerMeshBuffer);
            cBuffer.SetComputeBufferParam(cullCS, csCullingKernel, "_InstanceToMesh", instanceToMeshBuffer);
            cBuffer.SetComputeBufferParam(cullCS, csCullingKernel, "_InstanceTRSBuffer", instanceTRSBuffer);
            // Runs once for all instances, filling the culling buffer and per-mesh counts that
            // both per-shader passes below read.
            cBuffer.DispatchCompute(cullCS,       csCullingKernel, instanceThreadGroupSize, 1, 1);

            for (int i = 0; i < shaderTypeCount; i++)
            {
                if (drawCommandCount[i] > 0)
                {
                    // A one-bit mask for shader type i, so type 2 gives 4; it is passed along with
                    // _ShadersPerMesh to the kernel.
                    int SHADER_TYPE = (1 << i);

                    cBuffer.SetComputeIntParam(cullCS, "_SHADER_TYPE", SHADER_TYPE);


                    cBuffer.SetComputeBufferParam(cullCS, csCalculateOffsetsKernel, "_DrawCommands", drawCommandsBuffer[i]);
                    cBuffer.SetComputeBufferParam(cullCS, csCalculateOffsetsKernel, "_InstancesPerMesh", instancesPerMeshBuffer);
                    cBuffer.SetComputeBufferParam(cullCS, csCalculateOffsetsKernel, "_DrawCommandInstanceOffsetAndCount", drawCommandInstanceOffsetAndCountBuffer[i]);
                    cBuffer.SetComputeBufferParam(cullCS, csCalculateOffsetsKernel, "_InstanceCount", instanceCountBuffer[i]);
                    cBuffer.SetComputeBufferParam(cullCS, csCalculateOffsetsKernel, "_ShadersPerMesh", shadersPerMeshBuffer);
                    cBuffer.SetComputeBufferParam(cullCS, csCalculateOffsetsKernel, "_MeshToDrawCommand", meshToDrawCommandBuffer[i]);

                    // Dispatched per mesh, so all offsets for this shader type are recorded before
                    // any index-writing pass that follows.
                    cBuffer.DispatchCompute(cullCS, csCalculateOffsetsKernel, uniqueMeshThreadGroupSize, 1, 1);
                }
            }

            for (int i = 0; i < shaderTypeCount; i++)
            {
                if (drawCommandCount[i] > 0)
                {
                    int SHADER_TYPE = (1 << i);
                    cBuffer.SetComputeIntParam(cullCS, "_SHADER_TYPE", SHADER_TYPE);

                    cBuffer.SetComputeBufferParam(cullCS, csCreateMultiDrawIndicesKernel, "_CullingBuffer", cullingBuffer);
                    cBuffer.SetComputeBufferParam(cullCS, csCreateMultiDrawIndicesKernel, "_DrawCommandInstanceOffsetAndCount", drawCommandInstanceOffsetAndCountBuffer[i]);
                    cBuffer.SetComputeBufferParam(cullCS, csCreateMultiDrawIndicesKernel, "_InstanceToMesh", instanceToMeshBuffer);
                    cBuffer.SetComputeBufferParam(cullCS, csCreateMultiDrawIndicesKernel, "_DrawIndexToInstance", drawIndexToInstanceBuffer[i]);
                    cBuffer.SetComputeBufferParam(cullCS, csCreateMultiDrawIndicesKernel, "_ShadersPerMesh", shadersPerMeshBuffer);
                    cBuffer.SetComputeBufferParam(cullCS, csCreateMultiDrawIndicesKernel, "_MeshToDrawCommand", meshToDrawCommandBuffer[i]);
                    // Dispatched per instance, writing this shader type's draw-index-to-instance
                    // list from the culling result and the offsets computed above.
                    cBuffer.DispatchCompute(cullCS,       csCreateMultiDrawIndicesKernel, instanceThreadGroupSize, 1, 1);
                }
            }

            // Returns the same array object on every call; its elements are replaced when the
            // instance count grows, so callers should not keep elements across calls.
            return drawIndexToInstanceBuffer;
        }

        private void DisposeBuffer(GraphicsBuffer buffer)
        {
            if (buffer != null)
            {
                buffer.Release();
                buffer.Dispose();
            }
        }
    }
}
