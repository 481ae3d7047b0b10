/*
 * Renders instances of registered meshes with GPU indirect draws, one pass per mesh type. The
 * first time a mesh ID is seen, AddMesh appends its geometry to a shared mega mesh for each type
 * it contains and records CPU-side data: a draw command, a mesh-to-command entry and a per-mesh
 * bitmask of types, then sets the dirty flags. Render uploads that data into GPU buffers, ticks
 * instance and animation state, and passes everything to IndirectCulling. Draw then issues one
 * indexed indirect draw per type, using the per-type instance lists that Cull returns. The
 * instance methods forward to InstanceData and Animation, and the bone queries read the mesh's
 * compressed animation matrices.
 */
using System;
using System.Collections.Generic;
using static Assets.MeshAsset;
using Components;
using Framework;
using Framework.Services;
using Service.Asset;
using Service.Highlighting;
using UnityEngine;
using UnityEngine.Rendering;

namespace Service.Render.Indirect
{
    /// <summary>
    /// Owns the GPU buffers it creates and the eight mega meshes, so Dispose must be called to
    /// release them. Meshes are only ever added: nothing here removes a mesh or its draw commands
    /// once registered.
    /// </summary>
    internal sealed class IndirectRendering : IDisposable
    {
        /// <summary>
        /// Receives the per-type draw command buffers every frame and returns one
        /// draw-index-to-instance buffer per mesh type, which Draw binds.
        /// </summary>
        private IndirectCulling indirectCulling;

        /// <summary>
        /// Filled by the InjectServicesFor call in the constructor. AddMesh uses it to fetch mesh
        /// data by ID.
        /// </summary>
        [InjectService]
        private IAssetService assetService;

        /// <summary>
        /// Also injected in the constructor. Draw asks it once per frame for the colour table bound
        /// as _HighlightingColorLUT.
        /// </summary>
        [InjectService]
        private IHighlightingService highlightingService;

        /// <summary>
        /// Holds per-instance transforms, misc data and the instance-to-mesh mapping. It creates
        /// its own GPU buffers, and Render skips drawing while its TrsBuffer is still null.
        /// </summary>
        private InstanceData instanceData;

        /// <summary>
        /// Maps a mesh asset ID to its slot in meshMetas. AddMesh adds an entry only after the mesh
        /// is fully set up, so a lookup hit means the meta is complete.
        /// </summary>
        private Dictionary<int, int> meshMetasLUT = new Dictionary<int, int>();
        /// <summary>
        /// Grows in steps of at least 255 slots, so its Length is capacity; meshMetaCount is the
        /// number of slots in use.
        /// </summary>
        private MeshMeta[] meshMetas;
        private int meshMetaCount;

        /// <summary>
        /// One IndirectArguments buffer per MeshType, indexed by the enum's int value. Each buffer
        /// is recreated only when its CPU array outgrows it.
        /// </summary>
        private GraphicsBuffer[] drawCommandsPerShaderBuffer;
        /// <summary>
        /// CPU copy of the indirect draw arguments per type. Each array starts with 32 slots and
        /// then grows one slot at a time past that.
        /// </summary>
        private GraphicsBuffer.IndirectDrawIndexedArgs[][] drawCommandsPerShaderBufferData;
        /// <summary>
        /// Number of valid draw commands per type. It is passed as the command count to both Cull
        /// and RenderPrimitivesIndexedIndirect, so slots beyond it are ignored.
        /// </summary>
        private int[] currentDrawCommandsPerShaderCount;
        /// <summary>
        /// Number of distinct meshes registered. It is handed out as MeshMeta.meshIndex and indexes
        /// both shadersPerMeshBufferData and each row of meshToDrawCommandBufferData.
        /// </summary>
        private int currentMeshCount;
        /// <summary>
        /// Next draw command slot per type. SetupDrawCommandForMeshType increments it together with
        /// currentDrawCommandsPerShaderCount, so the two stay equal.
        /// </summary>
        private int[] currentMeshTypeCount;

        /// <summary>
        /// Per type, a structured int buffer that maps meshIndex to that mesh's draw command index
        /// within the type.
        /// </summary>
        private GraphicsBuffer[] meshToDrawCommandBuffer;
        /// <summary>
        /// Each row gains one element per registered mesh. A mesh that lacks a type leaves 0 in
        /// that row, so the type bitmask, not this value, tells whether the entry is real.
        /// </summary>
        private int[][] meshToDrawCommandBufferData;

        /// <summary>
        /// Structured int buffer holding, for each meshIndex, the bitmask of mesh types the mesh
        /// uses. Bit n corresponds to MeshType value n.
        /// </summary>
        private GraphicsBuffer shadersPerMeshBuffer;
        private int[] shadersPerMeshBufferData;

        /// <summary>
        /// Set to 8 in the constructor, matching the eight MeshType values. It sizes every per-type
        /// array.
        /// </summary>
        private int shaderCount;

        private Animation animation;

        /// <summary>
        /// Set by AddMesh when mega meshes or the type bitmask change. Render then uploads mega
        /// mesh data and shadersPerMeshBufferData once and clears the flag.
        /// </summary>
        private bool meshDataDirty;
        /// <summary>
        /// Set by AddMesh alongside meshDataDirty. Render then re-uploads the per-type draw command
        /// buffers and mesh-to-command buffers.
        /// </summary>
        private bool drawCommandsDirty;

        private Material opaqueMaterial;
        private Material cutoutMaterial;
        private Material decalMaterial;

        private Material vegetationOpaqueMaterial;
        private Material vegetationLeavesMaterial;

        private Material opaqueAnimationMaterial;
        private Material cutoutAnimationMaterial;
        private Material decalAnimationMaterial;

        /// <summary>
        /// The int values double as array indices for all per-type arrays and as bit positions in
        /// the per-mesh type mask; changing them shifts both.
        /// </summary>
        private enum MeshType
        {
            Opaque = 0,
            Cutout = 1,
            Decal = 2,
            VegetationOpaque = 3,
            VegetationLeaves = 4,
            OpaqueAnimation = 5,
            CutoutAnimation = 6,
            DecalAnimation = 7
        }

        /// <summary>
        /// One mega mesh per MeshType. The animation variants reuse the static classes but are
        /// filled through the Add*Animation methods, which also take bone IDs and an animation ID.
        /// </summary>
        private MegaMeshOpaque megaMeshOpaque = new MegaMeshOpaque();
        private MegaMeshCutout megaMeshCutout = new MegaMeshCutout();
        private MegaMeshDecal megaMeshDecal = new MegaMeshDecal();
        private MegaMeshVegetationOpaque megaMeshVegetationOpaque = new MegaMeshVegetationOpaque();
        private MegaMeshVegetationLeaves megaMeshVegetationLeaves = new MegaMeshVegetationLeaves();
        private MegaMeshOpaque megaMeshOpaqueAnimation = new MegaMeshOpaque();
        private MegaMeshCutout megaMeshCutoutAnimation = new MegaMeshCutout();
        private MegaMeshDecal megaMeshDecalAnimation = new MegaMeshDecal();

        /// <summary>
        /// Per-mesh record created once in AddMesh and stored by value in meshMetas. Copies share
        /// the drawCommandIndex array because it is a reference.
        /// </summary>
        public struct MeshMeta
        {
            /// <summary>
            /// Slot of this record in meshMetas, also the value stored in meshMetasLUT.
            /// </summary>
            public int meshMetaIndex;
            public int meshID;
            /// <summary>
            /// Registration order of the mesh. It indexes shadersPerMeshBufferData and the rows of
            /// meshToDrawCommandBufferData.
            /// </summary>
            public int meshIndex;
            /// <summary>
            /// Draw command slot per MeshType, sized shaderCount. Only entries for types whose bit
            /// is set in the mesh's mask are meaningful.
            /// </summary>
            public int[] drawCommandIndex;
            /// <summary>
            /// Taken from the mesh asset. When it is null the mesh goes to the static mega meshes,
            /// and the animation and bone methods return early.
            /// </summary>
            public MeshDataBlob.CompressedAnimationData animationData;
        }

        public IndirectRendering(
            Material opaqueMaterial,
            Material cutoutMaterial,
            Material decalMaterial,
            Material vegetationOpaqueMaterial,
            Material vegetationLeavesMaterial,
            Material opaqueAnimationMaterial,
            Material cutoutAnimationMaterial,
            Material decalAnimationMaterial
        )
        {
            // Fills the [InjectService] fields before any other setup, because AddMesh and Draw
            // depend on them.
            Core.GetInstance().InjectServicesFor(this, true);

            shaderCount = 8;
            instanceData = new InstanceData();
            // IndirectCulling receives the type count so that it can create per-type outputs
            // matching the eight MeshType passes.
            indirectCulling = new IndirectCulling(shaderCount);
            animation = new Animation();

            // All per-type arrays are sized by shaderCount and indexed by (int)MeshType.
            currentDrawCommandsPerShaderCount = new int[shaderCount];
            currentMeshTypeCount = new int[shaderCount];
            meshToDrawCommandBufferData = new int[shaderCount][];
            meshToDrawCommandBuffer = new GraphicsBuffer[shaderCount];
            for (int i = 0; i < shaderCount; i++)
            {
                currentDrawCommandsPerShaderCount[i] = 0;
                currentMeshTypeCount[i] = 0;
                // Rows start empty. AddMesh grows every row by one per new mesh so that any
                // meshIndex is a valid position in all of them.
                meshToDrawCommandBufferData[i] = new int[0];
            }

            // Starts empty and is grown in AddMesh to meshIndex + 1. Render does not create the
            // GPU buffer until a mesh has been added.
            shadersPerMeshBufferData = new int[0];
            this.opaqueMaterial = opaqueMaterial;
            this.cutoutMaterial = cutoutMaterial;
            this.decalMaterial = decalMaterial;
            this.vegetationOpaqueMaterial = vegetationOpaqueMaterial;
            this.vegetationLeavesMaterial = vegetationLeavesMaterial;
            this.opaqueAnimationMaterial = opaqueAnimationMaterial;
            this.cutoutAnimationMaterial = cutoutAnimationMaterial;
            this.decalAnimationMaterial = decalAnimationMaterial;

            drawCommandsPerShaderBufferData =
                new GraphicsBuffer.IndirectDrawIndexedArgs[shaderCount][];
            // The GPU buffers stay null until the first Render after a mesh is added. Render
            // checks for null before using any of them.
            drawCommandsPerShaderBuffer = new GraphicsBuffer[shaderCount];
            for (int i = 0; i < shaderCount; i++)
            {
                // 32 initial slots per type. SetupDrawCommandForMeshType resizes only when the
                // command index reaches the array length.
                drawCommandsPerShaderBufferData[i] =
                    new GraphicsBuffer.IndirectDrawIndexedArgs[32];
            }
            meshMetas = new MeshMeta[0];
        }

        /// <summary>
        /// Order each frame: upload pending mesh data, tick instance and animation state, upload
        /// pending draw commands, cull, then draw. Skipping or reordering the uploads would hand
        /// Cull stale or missing buffers. The renderSceneView argument is not read here.
        /// </summary>
        public void Render(
            Camera camera,
            CommandBuffer cBuffer,
            float deltaTime,
            bool renderSceneView
        )
        {
            // By the time this flag is set, AddMesh has grown shadersPerMeshBufferData to at least
            // one element, so the buffer below is never created with zero length.
            if (meshDataDirty)
            {
                meshDataDirty = false;

                megaMeshOpaque.UpdateIfDirty();
                megaMeshCutout.UpdateIfDirty();
                megaMeshDecal.UpdateIfDirty();
                megaMeshVegetationOpaque.UpdateIfDirty();
                megaMeshVegetationLeaves.UpdateIfDirty();
                megaMeshOpaqueAnimation.UpdateIfDirty();
                megaMeshCutoutAnimation.UpdateIfDirty();
                megaMeshDecalAnimation.UpdateIfDirty();

                // The buffer grows only when the data outgrows it and is never shrunk. SetData
                // then writes the array into the front of a possibly larger buffer.
                if (
                    shadersPerMeshBuffer == null
                    || shadersPerMeshBufferData.Length > shadersPerMeshBuffer.count
                )
                {
                    DisposeBuffer(shadersPerMeshBuffer);
                    shadersPerMeshBuffer = new GraphicsBuffer(
                        GraphicsBuffer.Target.Structured,
                        shadersPerMeshBufferData.Length,
                        sizeof(int)
                    );
                }
                shadersPerMeshBuffer.SetData(shadersPerMeshBufferData);
            }

            // Instance data is ticked with the command buffer before Cull reads its TRS and
            // instance-to-mesh buffers.
            instanceData.Tick(cBuffer);
            // Animation state advances by deltaTime before Draw binds the animation buffers.
            animation.Tick(deltaTime);

            if (drawCommandsDirty)
            {
                drawCommandsDirty = false;

                // All eight types are re-uploaded even if only one changed. Each array here is at
                // least one element long: 32 draw command slots, and one mesh-to-command slot per
                // registered mesh.
                for (int i = 0; i < shaderCount; i++)
                {
                    // Recreated only when null or too small. For example, a 33rd opaque command
                    // grows the array to 33 and replaces the 32-entry buffer.
                    if (
                        drawCommandsPerShaderBuffer[i] == null
                        || drawCommandsPerShaderBufferData[i].Length
                            > drawCommandsPerShaderBuffer[i].count
                    )
                    {
                        DisposeBuffer(drawCommandsPerShaderBuffer[i]);
                        drawCommandsPerShaderBuffer[i] = new GraphicsBuffer(
                            GraphicsBuffer.Target.IndirectArguments,
                            drawCommandsPerShaderBufferData[i].Length,
                            GraphicsBuffer.IndirectDrawIndexedArgs.size
                        );
                    }
                    drawCommandsPerShaderBuffer[i].SetData(drawCommandsPerShaderBufferData[i]);

                    if (
                        meshToDrawCommandBuffer[i] == null
                        || meshToDrawCommandBufferData[i].Length
                            > meshToDrawCommandBuffer[i].count
                    )
                    {
                        DisposeBuffer(meshToDrawCommandBuffer[i]);
                        meshToDrawCommandBuffer[i] = new GraphicsBuffer(
                            GraphicsBuffer.Target.Structured,
                            meshToDrawCommandBufferData[i].Length,
                            sizeof(int)
                        );
                    }
                    meshToDrawCommandBuffer[i].SetData(meshToDrawCommandBufferData[i]);
                }
            }

            // The buffer array is only null after Dispose. TrsBuffer can still be null before any
            // instance exists, in which case nothing is culled or drawn.
            if (drawCommandsPerShaderBuffer == null || instanceData.TrsBuffer == null)
            {
                return;
            }

            // Cull gets the per-type draw commands with their valid counts, the instance and mesh
            // mappings, and the type masks. It returns one buffer per type, indexed by MeshType,
            // for Draw to bind.
            GraphicsBuffer[] drawIndexToInstanceBuffer = indirectCulling.Cull(
                cBuffer,
                instanceData.CurrentInstanceCount,
                currentMeshCount,
                drawCommandsPerShaderBuffer,
                currentDrawCommandsPerShaderCount,
                instanceData.InstanceToMeshBuffer,
                instanceData.TrsBuffer,
                shadersPerMeshBuffer,
                meshToDrawCommandBuffer
            );

            Draw(camera, drawIndexToInstanceBuffer);
        }

        /// <summary>
        /// Issues up to eight indirect draws in this order: opaque, opaque animation, cutout,
        /// cutout animation, decal, decal animation, vegetation opaque, vegetation leaves. A pass
        /// is skipped while its mega mesh has no index buffer. Each pass builds a fresh
        /// MaterialPropertyBlock every frame.
        /// </summary>
        private void Draw(Camera camera, GraphicsBuffer[] drawIndexToInstanceBuffer)
        {
            // Fetched once per frame and shared by every pass that binds a highlighting LUT. The
            // two decal passes do not bind it.
            var highlightingColors = highlightingService.GetHighlightingColors();

            if (megaMeshOpaque.indexBuffer != null)
            {
                int shaderIndex = (int)MeshType.Opaque;

                // The bounds are a cube 5000 wide centred on the origin, spanning ±2500 on each
                // axis; it replaces per-instance bounds for the whole batch.
                RenderParams renderParams = new RenderParams(opaqueMaterial)
                {
                    camera = camera,
                    worldBounds = new Bounds(Vector3.zero, new Vector3(5000, 5000, 5000)),
                    shadowCastingMode = ShadowCastingMode.On,
                    matProps = new MaterialPropertyBlock(),
                };

                MegaMeshOpaque mesh = megaMeshOpaque;
                renderParams.matProps.SetBuffer("_VertexPositionBuffer", mesh.vertexPositionBuffer);
                renderParams.matProps.SetBuffer(
                    "_VertexNormalAndTangentBuffer",
                    mesh.vertexNormalAndTangentBuffer
                );
                renderParams.matProps.SetBuffer("_VertexUVBuffer", mesh.vertexUvBuffer);
                renderParams.matProps.SetBuffer("_VertexMiscBuffer", mesh.vertexMiscBuffer);

                // Instance buffers come from InstanceData and are shared across every pass. Each
                // pass reaches its own instances only through _DrawIndexToInstance.
                renderParams.matProps.SetBuffer("_InstanceTRSBuffer", instanceData.TrsBuffer);
                renderParams.matProps.SetBuffer(
                    "_InstanceMiscDataBuffer",
                    instanceData.MiscDataBuffer
                );

                // The culled mapping for this type, taken from what Cull returned this frame.
                renderParams.matProps.SetBuffer(
                    "_DrawIndexToInstance",
                    drawIndexToInstanceBuffer[shaderIndex]
                );

                // A translation by zero, so the shader receives an identity object-to-world matrix
                // and instance placement comes only from _InstanceTRSBuffer.
                renderParams.matProps.SetMatrix(
                    "_ObjectToWorld",
                    Matrix4x4.Translate(new Vector3(0, 0, 0))
                );
                renderParams.matProps.SetVectorArray("_HighlightingColorLUT", highlightingColors);

                // The command count passed here is the CPU count for this type, so only the
                // commands registered so far are executed from the shared argument buffer.
                Graphics.RenderPrimitivesIndexedIndirect(
                    renderParams,
                    MeshTopology.Triangles,
                    mesh.indexBuffer,
                    drawCommandsPerShaderBuffer[shaderIndex],
                    currentDrawCommandsPerShaderCount[shaderIndex]
                );
            }

            // Same as the opaque pass, plus per-vertex bone IDs and the animation metadata, sample
            // and per-instance state buffers.
            if (megaMeshOpaqueAnimation.indexBuffer != null)
            {
                int shaderIndex = (int)MeshType.OpaqueAnimation;

                RenderParams renderParams = new RenderParams(opaqueAnimationMaterial)
                {
                    camera = camera,
                    worldBounds = new Bounds(Vector3.zero, new Vector3(5000, 5000, 5000)),
                    shadowCastingMode = ShadowCastingMode.On,
                    matProps = new MaterialPropertyBlock(),
                };

                MegaMeshOpaque mesh = megaMeshOpaqueAnimation;
                renderParams.matProps.SetBuffer("_VertexPositionBuffer", mesh.vertexPositionBuffer);
                renderParams.matProps.SetBuffer(
                    "_VertexNormalAndTangentBuffer",
                    mesh.vertexNormalAndTangentBuffer
                );
                renderParams.matProps.SetBuffer("_VertexUVBuffer", mesh.vertexUvBuffer);
                renderParams.matProps.SetBuffer("_VertexMiscBuffer", mesh.vertexMiscBuffer);
                // Bone IDs exist only on mega meshes filled through the Add*Animation methods.
                renderParams.matProps.SetBuffer("_VertexBoneIDBuffer", mesh.boneIDBuffer);

                renderParams.matProps.SetBuffer(
                    "_AnimationMetaDataBuffer",
                    animation.AnimationMetaDataBuffer()
                );
                renderParams.matProps.SetBuffer(
                    "_AnimationSampleDataBuffer",
                    animation.AnimationSampleDataBuffer()
                );

                renderParams.matProps.SetBuffer("_InstanceTRSBuffer", instanceData.TrsBuffer);
                renderParams.matProps.SetBuffer(
                    "_InstanceMiscDataBuffer",
                    instanceData.MiscDataBuffer
                );
                renderParams.matProps.SetBuffer(
                    "_InstanceAnimationStateBuffer",
                    animation.AnimationStateBuffer()
                );

                renderParams.matProps.SetBuffer(
                    "_DrawIndexToInstance",
                    drawIndexToInstanceBuffer[shaderIndex]
                );

                renderParams.matProps.SetMatrix(
                    "_ObjectToWorld",
                    Matrix4x4.Translate(new Vector3(0, 0, 0))
                );
                renderParams.matProps.SetVectorArray("_HighlightingColorLUT", highlightingColors);

                Graphics.RenderPrimitivesIndexedIndirect(
                    renderParams,
                    MeshTopology.Triangles,
                    mesh.indexBuffer,
                    drawCommandsPerShaderBuffer[shaderIndex],
                    currentDrawCommandsPerShaderCount[shaderIndex]
                );
            }

            // Cutout passes additionally bind the per-vertex alpha UV stream.
            if (megaMeshCutout.indexBuffer != null)
            {
                int shaderIndex = (int)MeshType.Cutout;

                RenderParams renderParams = new RenderParams(cutoutMaterial)
                {
                    camera = camera,
                    worldBounds = new Bounds(Vector3.zero, new Vector3(5000, 5000, 5000)),
                    shadowCastingMode = ShadowCastingMode.On,
                    matProps = new MaterialPropertyBlock(),
                };

                MegaMeshCutout mesh = megaMeshCutout;
                renderParams.matProps.SetBuffer("_VertexPositionBuffer", mesh.vertexPositionBuffer);
                renderParams.matProps.SetBuffer(
                    "_VertexNormalAndTangentBuffer",
                    mesh.vertexNormalAndTangentBuffer
                );
                renderParams.matProps.SetBuffer("_VertexUVBuffer", mesh.vertexUvBuffer);
                renderParams.matProps.SetBuffer("_VertexMiscBuffer", mesh.vertexMiscBuffer);
                renderParams.matProps.SetBuffer("_VertexAlphaUVBuffer", mesh.alphaUVBuffer);

                renderParams.matProps.SetBuffer("_InstanceTRSBuffer", instanceData.TrsBuffer);
                renderParams.matProps.SetBuffer(
                    "_InstanceMiscDataBuffer",
                    instanceData.MiscDataBuffer
                );

                renderParams.matProps.SetBuffer(
                    "_DrawIndexToInstance",
                    drawIndexToInstanceBuffer[shaderIndex]
                );

                renderParams.matProps.SetMatrix(
                    "_ObjectToWorld",
                    Matrix4x4.Translate(new Vector3(0, 0, 0))
                );
                renderParams.matProps.SetVectorArray("_HighlightingColorLUT", highlightingColors);

                Graphics.RenderPrimitivesIndexedIndirect(
                    renderParams,
                    MeshTopology.Triangles,
                    mesh.indexBuffer,
                    drawCommandsPerShaderBuffer[shaderIndex],
                    currentDrawCommandsPerShaderCount[shaderIndex]
                );
            }

            if (megaMeshCutoutAnimation.indexBuffer != null)
            {
                int shaderIndex = (int)MeshType.CutoutAnimation;

                RenderParams renderParams = new RenderParams(cutoutAnimationMaterial)
                {
                    camera = camera,
                    worldBounds = new Bounds(Vector3.zero, new Vector3(5000, 5000, 5000)),
                    shadowCastingMode = ShadowCastingMode.On,
                    matProps = new MaterialPropertyBlock(),
                };

                MegaMeshCutout mesh = megaMeshCutoutAnimation;
                renderParams.matProps.SetBuffer("_VertexPositionBuffer", mesh.vertexPositionBuffer);
                renderParams.matProps.SetBuffer(
                    "_VertexNormalAndTangentBuffer",
                    mesh.vertexNormalAndTangentBuffer
                );
                renderParams.matProps.SetBuffer("_VertexUVBuffer", mesh.vertexUvBuffer);
                renderParams.matProps.SetBuffer("_VertexMiscBuffer", mesh.vertexMiscBuffer);
                renderParams.matProps.SetBuffer("_VertexAlphaUVBuffer", mesh.alphaUVBuffer);
                renderParams.matProps.SetBuffer("_VertexBoneIDBuffer", mesh.boneIDBuffer);

                renderParams.matProps.SetBuffer(
                    "_AnimationMetaDataBuffer",
                    animation.AnimationMetaDataBuffer()
                );
                renderParams.matProps.SetBuffer(
                    "_AnimationSampleDataBuffer",
                    animation.AnimationSampleDataBuffer()
                );

                renderParams.matProps.SetBuffer("_InstanceTRSBuffer", instanceData.TrsBuffer);
                renderParams.matProps.SetBuffer(
                    "_InstanceMiscDataBuffer",
                    instanceData.MiscDataBuffer
                );
                renderParams.matProps.SetBuffer(
                    "_InstanceAnimationStateBuffer",
                    animation.AnimationStateBuffer()
                );

                renderParams.matProps.SetBuffer(
                    "_DrawIndexToInstance",
                    drawIndexToInstanceBuffer[shaderIndex]
                );

                renderParams.matProps.SetMatrix(
                    "_ObjectToWorld",
                    Matrix4x4.Translate(new Vector3(0, 0, 0))
                );
                renderParams.matProps.SetVectorArray("_HighlightingColorLUT", highlightingColors);

                Graphics.RenderPrimitivesIndexedIndirect(
                    renderParams,
                    MeshTopology.Triangles,
                    mesh.indexBuffer,
                    drawCommandsPerShaderBuffer[shaderIndex],
                    currentDrawCommandsPerShaderCount[shaderIndex]
                );
            }

            // Decal passes set no shadowCastingMode, so they keep the RenderParams default, and
            // they bind no highlighting LUT.
            if (megaMeshDecal.indexBuffer != null)
            {
                int shaderIndex = (int)MeshType.Decal;

                RenderParams renderParams = new RenderParams(decalMaterial)
                {
                    camera = camera,
                    worldBounds = new Bounds(Vector3.zero, new Vector3(5000, 5000, 5000)),
                    matProps = new MaterialPropertyBlock(),
                };

                MegaMeshDecal mesh = megaMeshDecal;
                renderParams.matProps.SetBuffer("_VertexPositionBuffer", mesh.vertexPositionBuffer);
                renderParams.matProps.SetBuffer(
                    "_VertexNormalAndTangentBuffer",
                    mesh.vertexNormalAndTangentBuffer
                );
                renderParams.matProps.SetBuffer("_VertexUVBuffer", mesh.vertexUvBuffer);
                renderParams.matProps.SetBuffer("_VertexMiscBuffer", mesh.vertexMiscBuffer);
                renderParams.matProps.SetBuffer("_VertexAlphaUVBuffer", mesh.alphaUVBuffer);

                renderParams.matProps.SetBuffer("_InstanceTRSBuffer", instanceData.TrsBuffer);
                renderParams.matProps.SetBuffer(
                    "_InstanceMiscDataBuffer",
                    instanceData.MiscDataBuffer
                );

                renderParams.matProps.SetBuffer(
                    "_DrawIndexToInstance",
                    drawIndexToInstanceBuffer[shaderIndex]
                );

                renderParams.matProps.SetMatrix(
                    "_ObjectToWorld",
                    Matrix4x4.Translate(new Vector3(0, 0, 0))
                );

                Graphics.RenderPrimitivesIndexedIndirect(
                    renderParams,
                    MeshTopology.Triangles,
                    mesh.indexBuffer,
                    drawCommandsPerShaderBuffer[shaderIndex],
                    currentDrawCommandsPerShaderCount[shaderIndex]
                );
            }

            // Combines the decal bindings with the animation buffers and bone IDs.
            if (megaMeshDecalAnimation.indexBuffer != null)
            {
                int shaderIndex = (int)MeshType.DecalAnimation;

                RenderParams renderParams = new RenderParams(decalAnimationMaterial)
                {
                    camera = camera,
                    worldBounds = new Bounds(Vector3.zero, new Vector3(5000, 5000, 5000)),
                    matProps = new MaterialPropertyBlock(),
                };

                MegaMeshDecal mesh = megaMeshDecalAnimation;
                renderParams.matProps.SetBuffer("_VertexPositionBuffer", mesh.vertexPositionBuffer);
                renderParams.matProps.SetBuffer(
                    "_VertexNormalAndTangentBuffer",
                    mesh.vertexNormalAndTangentBuffer
                );
                renderParams.matProps.SetBuffer("_VertexUVBuffer", mesh.vertexUvBuffer);
                renderParams.matProps.SetBuffer("_VertexMiscBuffer", mesh.vertexMiscBuffer);
                renderParams.matProps.SetBuffer("_VertexAlphaUVBuffer", mesh.alphaUVBuffer);
                renderParams.matProps.SetBuffer("_VertexBoneIDBuffer", mesh.boneIDBuffer);

                renderParams.matProps.SetBuffer(
                    "_AnimationMetaDataBuffer",
                    animation.AnimationMetaDataBuffer()
                );
                renderParams.matProps.SetBuffer(
                    "_AnimationSampleDataBuffer",
                    animation.AnimationSampleDataBuffer()
                );

                renderParams.matProps.SetBuffer("_InstanceTRSBuffer", instanceData.TrsBuffer);
                renderParams.matProps.SetBuffer(
                    "_InstanceMiscDataBuffer",
                    instanceData.MiscDataBuffer
                );
                renderParams.matProps.SetBuffer(
                    "_InstanceAnimationStateBuffer",
                    animation.AnimationStateBuffer()
                );

                renderParams.matProps.SetBuffer(
                    "_DrawIndexToInstance",
                    drawIndexToInstanceBuffer[shaderIndex]
                );

                renderParams.matProps.SetMatrix(
                    "_ObjectToWorld",
                    Matrix4x4.Translate(new Vector3(0, 0, 0))
                );

                Graphics.RenderPrimitivesIndexedIndirect(
                    renderParams,
                    MeshTopology.Triangles,
                    mesh.indexBuffer,
                    drawCommandsPerShaderBuffer[shaderIndex],
                    currentDrawCommandsPerShaderCount[shaderIndex]
                );
            }

            // Vegetation passes bind the same streams as the static opaque pass. AddMesh never
            // routes vegetation to an animated mega mesh.
            if (megaMeshVegetationOpaque.indexBuffer != null)
            {
                int shaderIndex = (int)MeshType.VegetationOpaque;

                RenderParams renderParams = new RenderParams(vegetationOpaqueMaterial)
                {
                    camera = camera,
                    worldBounds = new Bounds(Vector3.zero, new Vector3(5000, 5000, 5000)),
                    shadowCastingMode = ShadowCastingMode.On,
                    matProps = new MaterialPropertyBlock(),
                };

                MegaMeshVegetationOpaque mesh = megaMeshVegetationOpaque;
                renderParams.matProps.SetBuffer("_VertexPositionBuffer", mesh.vertexPositionBuffer);
                renderParams.matProps.SetBuffer(
                    "_VertexNormalAndTangentBuffer",
                    mesh.vertexNormalAndTangentBuffer
                );
                renderParams.matProps.SetBuffer("_VertexUVBuffer", mesh.vertexUvBuffer);
                renderParams.matProps.SetBuffer("_VertexMiscBuffer", mesh.vertexMiscBuffer);

                renderParams.matProps.SetBuffer("_InstanceTRSBuffer", instanceData.TrsBuffer);
                renderParams.matProps.SetBuffer(
                    "_InstanceMiscDataBuffer",
                    instanceData.MiscDataBuffer
                );

                renderParams.matProps.SetBuffer(
                    "_DrawIndexToInstance",
                    drawIndexToInstanceBuffer[shaderIndex]
                );

                renderParams.matProps.SetMatrix(
                    "_ObjectToWorld",
                    Matrix4x4.Translate(new Vector3(0, 0, 0))
                );
                renderParams.matProps.SetVectorArray("_HighlightingColorLUT", highlightingColors);

                Graphics.RenderPrimitivesIndexedIndirect(
                    renderParams,
                    MeshTopology.Triangles,
                    mesh.indexBuffer,
                    drawCommandsPerShaderBuffer[shaderIndex],
                    currentDrawCommandsPerShaderCount[shaderIndex]
                );
            }

            if (megaMeshVegetationLeaves.indexBuffer != null)
            {
                int shaderIndex = (int)MeshType.VegetationLeaves;

                RenderParams renderParams = new RenderParams(vegetationLeavesMaterial)
                {
                    camera = camera,
                    worldBounds = new Bounds(Vector3.zero, new Vector3(5000, 5000, 5000)),
                    shadowCastingMode = ShadowCastingMode.On,
                    matProps = new MaterialPropertyBlock(),
                };

                MegaMeshVegetationLeaves mesh = megaMeshVegetationLeaves;
                renderParams.matProps.SetBuffer("_VertexPositionBuffer", mesh.vertexPositionBuffer);
                renderParams.matProps.SetBuffer(
                    "_VertexNormalAndTangentBuffer",
                    mesh.vertexNormalAndTangentBuffer
                );
                renderParams.matProps.SetBuffer("_VertexUVBuffer", mesh.vertexUvBuffer);
                renderParams.matProps.SetBuffer("_VertexMiscBuffer", mesh.vertexMiscBuffer);

                renderParams.matProps.SetBuffer("_InstanceTRSBuffer", instanceData.TrsBuffer);
                renderParams.matProps.SetBuffer(
                    "_InstanceMiscDataBuffer",
                    instanceData.MiscDataBuffer
                );

                renderParams.matProps.SetBuffer(
                    "_DrawIndexToInstance",
                    drawIndexToInstanceBuffer[shaderIndex]
                );

                renderParams.matProps.SetMatrix(
                    "_ObjectToWorld",
                    Matrix4x4.Translate(new Vector3(0, 0, 0))
                );
                renderParams.matProps.SetVectorArray("_HighlightingColorLUT", highlightingColors);

                Graphics.RenderPrimitivesIndexedIndirect(
                    renderParams,
                    MeshTopology.Triangles,
                    mesh.indexBuffer,
                    drawCommandsPerShaderBuffer[shaderIndex],
                    currentDrawCommandsPerShaderCount[shaderIndex]
                );
            }
        }

        /// <summary>
        /// Registers the mesh on first use, creates the instance record from its meta, registers it
        /// with the animation system, then writes its transform. AddMesh can throw if the asset is
        /// missing, and in that case no instance is created.
        /// </summary>
        public uint AddInstance(int meshID, Vector3 position, Quaternion rotation, float scale)
        {
            AddMesh(meshID, out MeshMeta meta);

            // The returned ID is the key for every later per-instance call, both here and in
            // Animation.
            uint instanceID = instanceData.AddInstance(ref meta);
            animation.AddInstance(instanceID);

            UpdateInstanceTRS(instanceID, position, rotation, scale);

            return instanceID;
        }

        /// <summary>
        /// Forwards to InstanceData. Render uploads the change on the next frame.
        /// </summary>
        public void UpdateInstanceTRS(uint instanceID, Vector3 position, Quaternion rotation, float scale)
        {
            instanceData.UpdateTRS(instanceID, position, rotation, scale);
        }

        public void UpdateInstanceScale(uint instanceID, float scale)
        {
            instanceData.UpdateScale(instanceID, scale);
        }

        /// <summary>
        /// Animation is stopped first. The transform is then moved to (-100000, -100000, -100000),
        /// far outside the ±2500 bounds used by Draw, before the record is removed from
        /// InstanceData.
        /// </summary>
        public void RemoveInstance(uint instanceID)
        {
            StopInstanceAnimation(instanceID);
            UpdateInstanceTRS(
                instanceID,
                new Vector3(-100000, -100000, -100000),
                Quaternion.identity,
                1f
            );
            instanceData.RemoveInstance(instanceID);
        }

        /// <summary>
        /// Releases the culling, instance and animation resources, every GPU buffer created here
        /// and the eight mega meshes. It then clears the CPU arrays and flags.
        /// </summary>
        public void Dispose()
        {
            indirectCulling.Dispose();
            instanceData.Dispose();
            animation.Dispose();

            // After this the lookup is null, so AddMesh and AddInstance can no longer be used on
            // this object.
            meshMetasLUT.Clear();
            meshMetasLUT = null;

            meshMetas = null;
            meshMetaCount = 0;

            if (drawCommandsPerShaderBuffer != null)
            {
                foreach (var buffer in drawCommandsPerShaderBuffer)
                {
                    DisposeBuffer(buffer);
                }
                drawCommandsPerShaderBuffer = null;
            }
            drawCommandsPerShaderBufferData = null;
            currentDrawCommandsPerShaderCount = null;
            currentMeshCount = 0;
            currentMeshTypeCount = null;

            if (meshToDrawCommandBuffer != null)
            {
                foreach (var buffer in meshToDrawCommandBuffer)
                {
                    DisposeBuffer(buffer);
                }
            }
            meshToDrawCommandBufferData = null;

            if (shadersPerMeshBuffer != null)
            {
                DisposeBuffer(shadersPerMeshBuffer);
            }
            shadersPerMeshBufferData = null;

            // With shaderCount at 0, the per-type loops in Render run no iterations.
            shaderCount = 0;

            megaMeshOpaque.Dispose();
            megaMeshCutout.Dispose();
            megaMeshDecal.Dispose();
            megaMeshVegetationOpaque.Dispose();
            megaMeshVegetationLeaves.Dispose();
            megaMeshOpaqueAnimation.Dispose();
            megaMeshCutoutAnimation.Dispose();
            megaMeshDecalAnimation.Dispose();

            meshDataDirty = false;
            drawCommandsDirty = false;
        }

        /// <summary>
        /// Sets the two samples and the blend factor directly. The bone query methods read these
        /// same fields through GetCurrentAnimationState.
        /// </summary>
        public void UpdateInstanceAnimationState(
            uint instanceID,
            ushort sampleA,
            ushort sampleB,
            float lerpFactor
        )
        {
            animation.UpdateAnimationState(instanceID, sampleA, sampleB, lerpFactor);
        }

        /// <summary>
        /// Looks up the instance's mesh meta to find its animation table and returns without effect
        /// if the mesh has none. animationID and nextAnimationID index that table directly.
        /// </summary>
        public void PlayInstanceAnimation(
            uint instanceID,
            int animationID,
            bool loop,
            int nextAnimationID
        )
        {
            MeshDataBlob.CompressedAnimationData animationData = meshMetas[
                instanceData.GetMeshMetaForInstance(instanceID)
            ].animationData;
            if (animationData == null || animationData.animations == null)
            {
                return;
            }

            MeshDataBlob.CompressedAnimationData.AnimationMeta animationMeta = animationData
                .animations[animationID];

            // Three cases. Looping plays the clip indefinitely. A one-shot with nextAnimationID
            // below 0 plays once. A one-shot with, for example, nextAnimationID 2 plays the clip
            // and passes animations[2] to follow it.
            if (loop)
            {
                animation.PlayAnimation(instanceID, in animationMeta, loop);
            }
            else
            {
                if (nextAnimationID < 0)
                {
                    animation.PlayAnimation(instanceID, in animationMeta, loop);
                }
                else
                {
                    MeshDataBlob.CompressedAnimationData.AnimationMeta nextAnimationMeta =
                        meshMetas[instanceData.GetMeshMetaForInstance(instanceID)].animationData
                            .animations[nextAnimationID];
                    animation.PlayAnimation(
                        instanceID,
                        in animationMeta,
                        loop,
                        nextAnimationMeta
                    );
                }
            }
        }

        /// <summary>
        /// Writes the bone's blended pose into position and rotation. When the mesh has no
        /// animations both are left unchanged.
        /// </summary>
        public void GetInstanceAnimationBoneData(
            uint instanceID,
            byte boneID,
            ref Vector3 position,
            ref Quaternion rotation
        )
        {
            MeshDataBlob.CompressedAnimationData animationData = meshMetas[
                instanceData.GetMeshMetaForInstance(instanceID)
            ].animationData;
            if (animationData == null || animationData.animations == null)
            {
                return;
            }

            ref Animation.AnimationState animationState = ref animation.GetCurrentAnimationState(
                instanceID
            );
            // Matrices are stored sample by sample, matricesPerSample per sample. For example,
            // with 20 per sample, sampleA 3 and bone 5 read element 65.
            ref MeshDataBlob.CompressedAnimationData.CompressedGPUMatrix matrixA = ref animationData.matrices[
                animationState.sampleA * animationData.matricesPerSample + boneID
            ];
            ref MeshDataBlob.CompressedAnimationData.CompressedGPUMatrix matrixB = ref animationData.matrices[
                animationState.sampleB * animationData.matricesPerSample + boneID
            ];

            Vector3 translationA = default;
            Quaternion rotationA = default;
            matrixA.Get(ref translationA, ref rotationA);
            Vector3 translationB = default;
            Quaternion rotationB = default;
            matrixB.Get(ref translationB, ref rotationB);

            // Translation and rotation are both blended by lerpAB; 0 gives sample A and 1 gives
            // sample B. This method blends rotation with Quaternion.Lerp.
            position = Vector3.Lerp(translationA, translationB, animationState.lerpAB);
            rotation = Quaternion.Lerp(rotationA, rotationB, animationState.lerpAB);
        }

        /// <summary>
        /// Moves a caller-supplied local position and rotation into the bone's current pose. When
        /// the mesh has no matrices both are left unchanged.
        /// </summary>
        public void TransformByInstanceAnimationBoneData(
            uint instanceID,
            byte boneID,
            ref Vector3 position,
            ref Quaternion rotation
        )
        {
            MeshDataBlob.CompressedAnimationData animationData = meshMetas[
                instanceData.GetMeshMetaForInstance(instanceID)
            ].animationData;
            // The state is fetched before the null check; it is only used once matrices exist.
            ref Animation.AnimationState animationState = ref animation.GetCurrentAnimationState(
                instanceID
            );

            if (animationData == null || animationData.matrices == null)
            {
                return;
            }

            ref MeshDataBlob.CompressedAnimationData.CompressedGPUMatrix matrixA = ref animationData.matrices[
                animationState.sampleA * animationData.matricesPerSample + boneID
            ];
            ref MeshDataBlob.CompressedAnimationData.CompressedGPUMatrix matrixB = ref animationData.matrices[
                animationState.sampleB * animationData.matricesPerSample + boneID
            ];

            Vector3 translationA = default;
            Quaternion rotationA = default;
            matrixA.Get(ref translationA, ref rotationA);
            Vector3 translationB = default;
            Quaternion rotationB = default;
            matrixB.Get(ref translationB, ref rotationB);

            Vector3 translation = Vector3.Lerp(translationA, translationB, animationState.lerpAB);
            // Rotation is blended with Slerp here, unlike the Lerp in
            // GetInstanceAnimationBoneData.
            Quaternion boneRotation = Quaternion.Slerp(
                rotationA,
                rotationB,
                animationState.lerpAB
            );

            // Unit scale, so MultiplyPoint3x4 rotates the point by the bone rotation and then adds
            // the bone translation.
            Matrix4x4 boneMatrix = Matrix4x4.TRS(translation, boneRotation, Vector3.one);
            position = boneMatrix.MultiplyPoint3x4(position);
            // The bone rotation is multiplied on the right of the caller's rotation.
            rotation = rotation * boneRotation;
        }

        public void StopInstanceAnimation(uint instanceID)
        {
            animation.StopAnimation(instanceID);
        }

        /// <summary>
        /// Forwards to InstanceData. The colour is used together with the LUT that Draw binds per
        /// frame.
        /// </summary>
        public void SetInstanceHighlighting(
            uint instanceID,
            bool enable,
            HighlightingComponent.HighlightingColor color,
            float alpha
        )
        {
            instanceData.SetHighlighting(instanceID, enable, color, alpha);
        }

        public void SetInstanceBuildBuilding(uint instanceID, bool enable)
        {
            instanceData.SetBuildBuilding(instanceID, enable);
        }

        public void SetInstanceProgress(uint instanceID, float progress)
        {
            instanceData.SetProgress(instanceID, progress);
        }

        /// <summary>
        /// Registers a mesh ID once and returns its meta by value. For a new ID it assigns mesh and
        /// meta indices, grows the mesh-to-command rows, and adds one draw command plus geometry
        /// for each category the asset contains. It then records the type mask and meta and sets
        /// both dirty flags. Later calls only look the ID up.
        /// </summary>
        private void AddMesh(int meshID, out MeshMeta meshMeta)
        {
            if (!meshMetasLUT.ContainsKey(meshID))
            {
                MeshMeta meta = new MeshMeta();
                meta.meshID = meshID;
                meta.meshIndex = currentMeshCount;
                // Counters are bumped before the asset lookup, so a missing asset still consumes
                // the index.
                currentMeshCount++;
                meta.drawCommandIndex = new int[shaderCount];
                meta.meshMetaIndex = meshMetaCount;
                meshMetaCount++;

                int usedShaders = 0;

                // Every type row gets a slot for this mesh, including types it lacks, which keep
                // 0.
                for (int i = 0; i < meshToDrawCommandBufferData.Length; i++)
                {
                    Array.Resize(ref meshToDrawCommandBufferData[i], meshToDrawCommandBufferData[i].Length + 1);
                }

                // Throws if the asset service has no data for the ID.
                MeshData meshData = assetService.GetMesh(meshID);

                if (meshData == null)
                {
                    throw new Exception("Mesh " + meshID + " not found!");
                }

                meta.animationData = meshData.gpuCompressed.animationData;
                // An animation ID is requested for every new mesh; it is only passed on to the
                // Add*Animation calls.
                int animationID = animation.CreateAnimationID(ref meta);

                // For each category, only element 0 of the asset's array is used. The presence of
                // animation data decides between the static and animated mega mesh.
                if (meshData.gpuCompressed.opaque != null)
                {
                    if (meta.animationData == null)
                    {
                        MegaMeshOpaque mesh = megaMeshOpaque;

                        int count = meshData.gpuCompressed.opaque[0].indices.Length;
                        // SetupDrawCommandForMeshType runs before the Add call so that it reads
                        // the mega mesh's vertex and index counts as they stand before this mesh's
                        // data is appended.
                        SetupDrawCommandForMeshType((int)MeshType.Opaque, ref usedShaders, ref meta, count, mesh);
                        mesh.AddOpaque(
                            meshData.gpuCompressed.opaque[0].indices,
                            meshData.gpuCompressed.opaque[0].position,
                            meshData.gpuCompressed.opaque[0].normalAndTangent,
                            meshData.gpuCompressed.opaque[0].uv,
                            meshData.gpuCompressed.opaque[0].misc
                        );
                    }
                    else
                    {
                        MegaMeshOpaque mesh = megaMeshOpaqueAnimation;

                        int count = meshData.gpuCompressed.opaque[0].indices.Length;
                        SetupDrawCommandForMeshType((int)MeshType.OpaqueAnimation, ref usedShaders, ref meta, count, mesh);
                        mesh.AddOpaqueAnimation(
                            meshData.gpuCompressed.opaque[0].indices,
                            meshData.gpuCompressed.opaque[0].position,
                            meshData.gpuCompressed.opaque[0].normalAndTangent,
                            meshData.gpuCompressed.opaque[0].uv,
                            meshData.gpuCompressed.opaque[0].misc,
                            ((GPUCompressedResult.CompressedBoneBase)meshData.gpuCompressed.opaque[0]).boneIDs,
                            animationID
                        );
                    }
                }

                // A mesh can hold several categories. For example, a static mesh with opaque and
                // cutout parts gets two draw commands and the mask 1 | 2 = 3.
                if (meshData.gpuCompressed.cutout != null)
                {
                    if (meta.animationData == null)
                    {
                        MegaMeshCutout mesh = megaMeshCutout;

                        int count = meshData.gpuCompressed.cutout[0].indices.Length;
                        SetupDrawCommandForMeshType((int)MeshType.Cutout, ref usedShaders, ref meta, count, mesh);
                        mesh.AddCutout(
                            meshData.gpuCompressed.cutout[0].indices,
                            meshData.gpuCompressed.cutout[0].position,
                            meshData.gpuCompressed.cutout[0].normalAndTangent,
                            meshData.gpuCompressed.cutout[0].uv,
                            meshData.gpuCompressed.cutout[0].misc,
                            meshData.gpuCompressed.cutout[0].alphaUV
                        );
                    }
                    else
                    {
                        MegaMeshCutout mesh = megaMeshCutoutAnimation;

                        int count = meshData.gpuCompressed.cutout[0].indices.Length;
                        SetupDrawCommandForMeshType((int)MeshType.CutoutAnimation, ref usedShaders, ref meta, count, mesh);
                        mesh.AddCutoutAnimation(
                            meshData.gpuCompressed.cutout[0].indices,
                            meshData.gpuCompressed.cutout[0].position,
                            meshData.gpuCompressed.cutout[0].normalAndTangent,
                            meshData.gpuCompressed.cutout[0].uv,
                            meshData.gpuCompressed.cutout[0].misc,
                            meshData.gpuCompressed.cutout[0].alphaUV,
                            ((GPUCompressedResult.CompressedBoneBase)meshData.gpuCompressed.cutout[0]).boneIDs,
                            animationID
                        );
                    }
                }

                if (meshData.gpuCompressed.decal != null)
                {
                    if (meta.animationData == null)
                    {
                        MegaMeshDecal mesh = megaMeshDecal;

                        int count = meshData.gpuCompressed.decal[0].indices.Length;
                        SetupDrawCommandForMeshType((int)MeshType.Decal, ref usedShaders, ref meta, count, mesh);
                        mesh.AddDecal(
                            meshData.gpuCompressed.decal[0].indices,
                            meshData.gpuCompressed.decal[0].position,
                            meshData.gpuCompressed.decal[0].normalAndTangent,
                            meshData.gpuCompressed.decal[0].uv,
                            meshData.gpuCompressed.decal[0].misc,
                            meshData.gpuCompressed.decal[0].alphaUV
                        );
                    }
                    else
                    {
                        MegaMeshDecal mesh = megaMeshDecalAnimation;

                        int count = meshData.gpuCompressed.decal[0].indices.Length;
                        // An animated mesh with opaque and decal parts ends with the mask (1 << 5)
                        // | (1 << 7) = 160.
                        SetupDrawCommandForMeshType((int)MeshType.DecalAnimation, ref usedShaders, ref meta, count, mesh);
                        mesh.AddDecalAnimation(
                            meshData.gpuCompressed.decal[0].indices,
                            meshData.gpuCompressed.decal[0].position,
                            meshData.gpuCompressed.decal[0].normalAndTangent,
                            meshData.gpuCompressed.decal[0].uv,
                            meshData.gpuCompressed.decal[0].misc,
                            meshData.gpuCompressed.decal[0].alphaUV,
                            ((GPUCompressedResult.CompressedBoneBase)meshData.gpuCompressed.decal[0]).boneIDs,
                            animationID
                        );
                    }
                }

                // Vegetation ignores animation data and always goes to the static vegetation mega
                // meshes.
                if (meshData.gpuCompressed.vegetationOpaque != null)
                {
                    MegaMeshVegetationOpaque mesh = megaMeshVegetationOpaque;

                    int count = meshData.gpuCompressed.vegetationOpaque[0].indices.Length;
                    SetupDrawCommandForMeshType((int)MeshType.VegetationOpaque, ref usedShaders, ref meta, count, mesh);
                    mesh.AddVegetationOpaque(
                        meshData.gpuCompressed.vegetationOpaque[0].indices,
                        meshData.gpuCompressed.vegetationOpaque[0].position,
                        meshData.gpuCompressed.vegetationOpaque[0].normalAndTangent,
                        meshData.gpuCompressed.vegetationOpaque[0].uv,
                        meshData.gpuCompressed.vegetationOpaque[0].misc
                    );
                }

                if (meshData.gpuCompressed.vegetationLeaves != null)
                {
                    MegaMeshVegetationLeaves mesh = megaMeshVegetationLeaves;

                    int count = meshData.gpuCompressed.vegetationLeaves[0].indices.Length;
                    SetupDrawCommandForMeshType((int)MeshType.VegetationLeaves, ref usedShaders, ref meta, count, mesh);
                    mesh.AddVegetationLeaves(
                        meshData.gpuCompressed.vegetationLeaves[0].indices,
                        meshData.gpuCompressed.vegetationLeaves[0].position,
                        meshData.gpuCompressed.vegetationLeaves[0].normalAndTangent,
                        meshData.gpuCompressed.vegetationLeaves[0].uv,
                        meshData.gpuCompressed.vegetationLeaves[0].misc
                    );
                }

                // meshIndex comes from currentMeshCount, which can run ahead of this array after
                // a failed lookup, so the array grows to cover meshIndex.
                if (meta.meshIndex >= shadersPerMeshBufferData.Length)
                {
                    Array.Resize(ref shadersPerMeshBufferData, meta.meshIndex + 1);
                }
                // The mask for this mesh, uploaded to shadersPerMeshBuffer on the next Render.
                shadersPerMeshBufferData[meta.meshIndex] = usedShaders;

                if (meta.meshMetaIndex >= meshMetas.Length)
                {
                    // Grows by at least 255 slots. For example, an empty array becomes 255 long,
                    // and index 255 grows it to 510.
                    Array.Resize(ref meshMetas, Math.Max(meshMetas.Length + 255, meta.meshMetaIndex + 1));
                }
                meshMetas[meta.meshMetaIndex] = meta;

                // Added last, so a lookup hit always finds a complete meta. Add would throw on a
                // duplicate key, but the ContainsKey check above prevents that.
                meshMetasLUT.Add(meshID, meta.meshMetaIndex);

                // Both flags are set together, so the next Render uploads mesh data, the type mask
                // and draw commands in the same frame.
                meshDataDirty = true;
                drawCommandsDirty = true;
            }

            // The returned struct is a copy, but its drawCommandIndex array is the same instance
            // as the stored meta's.
            meshMeta = meshMetas[meshMetasLUT[meshID]];
        }

        /// <summary>
        /// Reserves the next draw command slot of the given type for this mesh and sets its bit in
        /// usedShaders. It records the slot in the meta and in the mesh-to-command row, and fills
        /// the indirect arguments from the mega mesh's current counts.
        /// </summary>
        private void SetupDrawCommandForMeshType(int meshType, ref int usedShaders, ref MeshMeta meta, int meshIndicesCount, MegaMeshBase megaMesh)
        {
            currentDrawCommandsPerShaderCount[meshType]++;
            // meshType doubles as the bit position, so VegetationLeaves (4) sets bit value 16.
            usedShaders |= 1 << meshType;

            int drawCommandIndex = currentMeshTypeCount[meshType];
            currentMeshTypeCount[meshType]++;

            meta.drawCommandIndex[meshType] = drawCommandIndex;
            // The row already has a slot at meshIndex because AddMesh grew every row by one before
            // this call.
            meshToDrawCommandBufferData[meshType][meta.meshIndex] = drawCommandIndex;

            ref var drawCommand = ref drawCommandsPerShaderBufferData[meshType];
            if (drawCommandIndex >= drawCommand.Length)
            {
                // Grows by a single slot, which is enough because drawCommandIndex rises by
                // exactly one per call.
                Array.Resize(ref drawCommand, drawCommand.Length + 1);
            }

            ref var args = ref drawCommand[drawCommandIndex];
            // Offsets into the shared mega mesh buffers. For example, if 1200 vertices and 3000
            // indices were already appended, this mesh's indices start at 3000 and are rebased by
            // 1200.
            args.baseVertexIndex = (uint)megaMesh.currentVertexCount;
            args.indexCountPerInstance = (uint)meshIndicesCount;
            args.startIndex = (uint)megaMesh.currentIndexCount;
            // Both instance fields start at 0. The command is uploaded this way and passed to Cull
            // with the rest of the argument buffer before Draw executes it.
            args.startInstance = 0;
            args.instanceCount = 0;
        }

        /// <summary>
        /// Accepts null, so callers can pass buffers that were never created. Release is called
        /// before Dispose.
        /// </summary>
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
