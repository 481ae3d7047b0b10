/*
 * Creates render state for entities that have visuals and a transform but no render component yet,
 * and keeps per-instance highlighting in sync. Init builds a one-triangle fallback mesh, and
 * PreInit builds the filters and a set of shader-keyword materials. Each Run first rebinds the
 * vegetation texture arrays. It then picks a mesh for each new entity and creates a GameObject and
 * a render-service mesh instance for it. Finally it turns highlighting on for entities entering
 * the highlighting filter, refreshes it when the highlighting change flag is set, and turns it off
 * for entities that left.
 */
using Leopotam.EcsLite;
using UnityEngine;
using Service.EntityManager;
using Framework.Services;

namespace Systems
{
    using Components;
    using static Extensions;

    public class SetupRendererSystem : DefaultSystem<EcsWorld>
    {
        [InjectService]
        private Service.Asset.IAssetService assetService = null;
        [InjectService]
        private Service.Render.IRenderService renderService = null;

        EcsFilter<NoFilterData> filter_visualsWithoutRenderer;

        /// <summary>
        /// Both masks go straight into TagsSet and TagsNotSet of the creation filter.
        /// </summary>
        ulong tagsSet = 0;
        ulong tagsNotSet = 0;

        #region dummy mesh

        /// <summary>
        /// The fallback mesh is built in Init and destroyed in Destroy; dummyMeshLods wraps it as a
        /// one-entry LOD array so it fits RenderComponent.mesh.
        /// </summary>
        Mesh dummyMesh;
        Mesh[] dummyMeshLods;

        #endregion

        // NOTICE: Lods indicies are differently set for generic vs vegetation.
        private float[,] lodRanges = new float[,]{ { 0.02f, 0.02f, 0.02f, 0.02f, 0.02f},
                                                { 0.8f,  0.02f, 0.02f, 0.02f, 0.02f},
                                                { 0.8f ,  0.55f, 0.02f, 0.02f, 0.02f },
                                                { 0.8f ,  0.55f, 0.3f, 0.02f, 0.02f },
                                                { 0.8f ,  0.55f, 0.3f, 0.12f,0.02f } }; // lod 0 to 4
        /// <summary>
        /// Five rows of five values: row i has i leading values above 0.02, and all other entries
        /// are 0.02.
        /// </summary>
        private float[,] treeLodRanges = new float[,]{ { 0.02f, 0.02f, 0.02f, 0.02f, 0.02f},
                                                { 0.95f,  0.02f, 0.02f, 0.02f, 0.02f},
                                                { 0.95f ,  0.8f, 0.02f, 0.02f, 0.02f },
                                                { 0.95f ,  0.8f, 0.55f, 0.02f, 0.02f },
                                                { 0.95f ,  0.8f, 0.55f, 0.3f,0.02f } }; // lod 0 to 4

        public SetupRendererSystem(EcsWorld world, ulong tagsSet = 0, ulong tagsNotSet = 0) : base(world)
        {
            this.tagsSet = tagsSet;
            this.tagsNotSet = tagsNotSet;
        }

        public override void Destroy(EcsSystems systems)
        {
            // The null check lets Destroy run even when Init never created the mesh.
            if (dummyMesh != null)
                GameObject.Destroy(dummyMesh);
        }

        private enum MeshType : byte
        {
            NoMeshFound,
            Generic,
        }

        /// <summary>
        /// Property ids are looked up once; Run indexes this array by casting
        /// VegetationTextureType, so the Leaves and Branches values must be valid indexes 0 to 2.
        /// </summary>
        private static readonly int[] texArrayID = { Shader.PropertyToID("_Tex0Array"), Shader.PropertyToID("_Tex1Array"), Shader.PropertyToID("_Tex2Array") };

        /// <summary>
        /// Shared materials built in PreInit, one per shader and keyword combination; each
        /// _highlighting material repeats its base material's setup and adds _ENABLE_HIGHLIGHTING.
        /// </summary>
        Material TEMP_defaultMaterial;
        Material TEMP_defaultCutoutMaterial;
        Material TEMP_buildingMaterial;
        Material TEMP_buildingCutoutMaterial;
        Material TEMP_buildingDecalMaterial;
        Material TEMP_defaultDecalMaterial;
        Material TEMP_vegetationLeavesMaterial;
        Material TEMP_vegetationOpaqueMaterial;

        Material TEMP_defaultMaterial_highlighting;
        Material TEMP_defaultCutoutMaterial_highlighting;
        Material TEMP_buildingMaterial_highlighting;
        Material TEMP_buildingCutoutMaterial_highlighting;
        Material TEMP_vegetationLeavesMaterial_highlighting;
        Material TEMP_vegetationOpaqueMaterial_highlighting;

        public override void Init(EcsSystems systems)
        {       
            // Setup dummy mesh
            dummyMesh = new Mesh();
            dummyMesh.name = "DummyMesh";

            // One triangle at y=0 with legs of 0.1 along x and z.
            Vector3[] verticesDummy = new Vector3[]{ new Vector3(0,0,0), new Vector3(0,0,0.1f), new Vector3(0.1f,0,0.1f)};
            int[] triangles = new int[]{ 0, 1,2};

            dummyMesh.vertices = verticesDummy;
            dummyMesh.triangles = triangles;
            dummyMesh.RecalculateBounds();
            dummyMesh.RecalculateNormals();
            dummyMesh.RecalculateTangents();

            dummyMeshLods = new Mesh[] { dummyMesh };
        }

        /// <summary>
        /// filter_highlighting drives the enter and leave queues in filterInOutHighlighting, while
        /// filter_highlightingDirty catches highlighting edits on entities that are already
        /// highlighted.
        /// </summary>
        EcsFilter<NoFilterData> filter_highlighting;
        EcsFilter<NoFilterData> filter_highlightingDirty;
        FilterInOutData filterInOutHighlighting;

        public override void PreInit(EcsSystems systems)
        {
            // AddRenderComponent in Run takes an entity out of this filter, so setup happens once
            // per entity unless the component is removed later.
            filter_visualsWithoutRenderer = world.Filter<VisualsComponent>()
                .TagsSet(tagsSet)
                .TagsNotSet(tagsNotSet)
                .Exc<RenderComponent>()
                .Inc<TransformComponent>()
                .End();

            filter_highlighting = world.Filter<RenderComponent>()
                .Inc<HighlightingComponent>()
                .TagsNotSet(MWATags.USE_ZONE_COLOR)
                .End();
            // Run clears the added and removed queues separately, each right after reading it.
            filterInOutHighlighting = filter_highlighting.EnableInOut(false);
            filter_highlighting.DEBUG_SetName("filter_highlighting");

            filter_highlightingDirty = world.Filter<RenderComponent>()
                .Inc<HighlightingComponent>()
                .Inc<ChangedComponent>()
                .TagsNotSet(MWATags.USE_ZONE_COLOR)
                .End();

            // Each field gets its own material instance, and the building variants start with
            // buildingProgress at 1.
            TEMP_defaultMaterial = new Material(Shader.Find("Custom/GameObject"));
            TEMP_defaultCutoutMaterial = new Material(Shader.Find("Custom/GameObject"));
            TEMP_defaultCutoutMaterial.EnableKeyword("_CUSTOM_CUTOUT");
            TEMP_buildingMaterial = new Material(Shader.Find("Custom/GameObject"));
            TEMP_buildingMaterial.EnableKeyword("_CUSTOM_BUILD_BUILDING");
            TEMP_buildingMaterial.SetFloat("buildingProgress", 1f);
            TEMP_buildingCutoutMaterial = new Material(Shader.Find("Custom/GameObject"));
            TEMP_buildingCutoutMaterial.EnableKeyword("_CUSTOM_CUTOUT");
            TEMP_buildingCutoutMaterial.EnableKeyword("_CUSTOM_BUILD_BUILDING");
            TEMP_buildingCutoutMaterial.SetFloat("buildingProgress", 1f);
            TEMP_buildingDecalMaterial = new Material(Shader.Find("Custom/Gameobject_Decal"));
            TEMP_buildingDecalMaterial.EnableKeyword("_CUSTOM_BUILD_BUILDING");
            TEMP_buildingDecalMaterial.SetFloat("buildingProgress", 1f);
            TEMP_defaultDecalMaterial = new Material(Shader.Find("Custom/Gameobject_Decal"));
            TEMP_vegetationLeavesMaterial = new Material(Shader.Find("Custom/VegetationLeaves"));
            TEMP_vegetationOpaqueMaterial = new Material(Shader.Find("Custom/VegetationOpaque"));

            TEMP_defaultMaterial_highlighting = new Material(Shader.Find("Custom/GameObject"));
            TEMP_defaultMaterial_highlighting.EnableKeyword("_ENABLE_HIGHLIGHTING");
            TEMP_defaultCutoutMaterial_highlighting = new Material(Shader.Find("Custom/GameObject"));
            TEMP_defaultCutoutMaterial_highlighting.EnableKeyword("_ENABLE_HIGHLIGHTING");
            TEMP_defaultCutoutMaterial_highlighting.EnableKeyword("_CUSTOM_CUTOUT");
            TEMP_buildingMaterial_highlighting = new Material(Shader.Find("Custom/GameObject"));
            TEMP_buildingMaterial_highlighting.EnableKeyword("_ENABLE_HIGHLIGHTING");
            TEMP_buildingMaterial_highlighting.EnableKeyword("_CUSTOM_BUILD_BUILDING");
            TEMP_buildingMaterial_highlighting.SetFloat("buildingProgress", 1f);
            TEMP_buildingCutoutMaterial_highlighting = new Material(Shader.Find("Custom/GameObject"));
            TEMP_buildingCutoutMaterial_highlighting.EnableKeyword("_ENABLE_HIGHLIGHTING");
            TEMP_buildingCutoutMaterial_highlighting.EnableKeyword("_CUSTOM_CUTOUT");
            TEMP_buildingCutoutMaterial_highlighting.EnableKeyword("_CUSTOM_BUILD_BUILDING");
            TEMP_buildingCutoutMaterial_highlighting.SetFloat("buildingProgress", 1f);
            TEMP_vegetationLeavesMaterial_highlighting = new Material(Shader.Find("Custom/VegetationLeaves"));
            TEMP_vegetationLeavesMaterial_highlighting.EnableKeyword("_ENABLE_HIGHLIGHTING");
            TEMP_vegetationOpaqueMaterial_highlighting = new Material(Shader.Find("Custom/VegetationOpaque"));
            TEMP_vegetationOpaqueMaterial_highlighting.EnableKeyword("_ENABLE_HIGHLIGHTING");
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            #region Vegetation material textures

            // The texture arrays are set again every frame, so arrays the asset service returns
            // later are picked up; texture 0 goes into the Leaves slot and texture 1 into the
            // Branches slot.
            if (TEMP_vegetationLeavesMaterial != null)
            {
                TEMP_vegetationLeavesMaterial.SetTexture(texArrayID[(int)VegetationTextureType.Leaves], assetService.LeavesTextures(0));
                TEMP_vegetationLeavesMaterial.SetTexture(texArrayID[(int)VegetationTextureType.Branches], assetService.LeavesTextures(1));

                TEMP_vegetationLeavesMaterial_highlighting.SetTexture(texArrayID[(int)VegetationTextureType.Leaves], assetService.LeavesTextures(0));
                TEMP_vegetationLeavesMaterial_highlighting.SetTexture(texArrayID[(int)VegetationTextureType.Branches], assetService.LeavesTextures(1));
            }

            if (TEMP_vegetationOpaqueMaterial != null)
            {
                TEMP_vegetationOpaqueMaterial.SetTexture(texArrayID[(int)VegetationTextureType.Leaves], assetService.OpaqueVegetationTextures(0));
                TEMP_vegetationOpaqueMaterial.SetTexture(texArrayID[(int)VegetationTextureType.Branches], assetService.OpaqueVegetationTextures(1));

                TEMP_vegetationOpaqueMaterial_highlighting.SetTexture(texArrayID[(int)VegetationTextureType.Leaves], assetService.OpaqueVegetationTextures(0));
                TEMP_vegetationOpaqueMaterial_highlighting.SetTexture(texArrayID[(int)VegetationTextureType.Branches], assetService.OpaqueVegetationTextures(1));
            }

            #endregion

            foreach (var (index, _) in filter_visualsWithoutRenderer)
            {
                // Entities with DONT_CREATE_GAMEOBJECTS get no render component, so they stay in
                // the filter and are checked again every frame.
                if (world.HasTagAll(index, MWATags.DONT_CREATE_GAMEOBJECTS))
                {
                    continue;
                }

                VisualsComponent visualsComp = gworld.GetVisualsComponent(index);

                // The component is added before the mesh lookup, so an entity whose mesh is not
                // found also has a RenderComponent and leaves the filter.
                ref RenderComponent renderComp = ref gworld.AddRenderComponent(index);

                Service.Asset.MeshData meshData = assetService.GetMesh(visualsComp.meshAssetID);

                // Fixed fallback order: opaque, cutout, vegetation opaque, vegetation leaves, then
                // the dummy LOD array, so once meshData exists the mesh is never null.
                if (meshData != null)
                {
                    renderComp.mesh = meshData.opaque;
                    if (renderComp.mesh == null)
                    {
                        renderComp.mesh = meshData.cutout;
                        if (renderComp.mesh == null)
                        {
                            renderComp.mesh = meshData.vegetationOpaque;
                            if (renderComp.mesh == null)
                            {
                                renderComp.mesh = meshData.vegetationLeaves;
                                if (renderComp.mesh == null)
                                {
                                    renderComp.mesh = dummyMeshLods;
                                }
                            }
                        }
                    }
                }

                // Reached only when GetMesh returned null, since the fallback chain always ends at
                // dummyMeshLods.
                if (renderComp.mesh == null)
                {
                    if (gworld.HasEntityDefinitionComponent(index))
                    {
                        Framework.Logger.Error($"No valid mesh found for {visualsComp.meshAssetID} meshAssetID [EntDefID: {gworld.GetEntityDefinitionComponent(index).entityDefinitionID}]");
                    } 
                    else
                    {
                        Framework.Logger.Error($"No valid mesh found for {visualsComp.meshAssetID} meshAssetID [UNKOWN ENTITY DEFINITION]");
                    }
                    continue;
                }

                // meshData cannot be null here because of the check above.
                renderComp.bounds = meshData.bounds;

                TransformComponent transform = gworld.GetTransformComponent(index);

                try
                {
                    #region GAMEOBJECT

                    // The GameObject is named after LOD 0 of the chosen mesh; here it only gets
                    // the entity's transform and is given no renderer.
                    renderComp._gameObject = new GameObject(renderComp.mesh[0].name);

                    renderComp._gameObject.transform.SetPositionAndRotation(transform._position, transform._rotation);
                    if (transform._uniformScale > 0) // TEMP: for entities, that don't use transform.
                        renderComp._gameObject.transform.localScale = new Vector3(transform._uniformScale, transform._uniformScale, transform._uniformScale);

                    #endregion

                    // RenderSystem and the highlighting code below pass this returned instance id
                    // back to the render service.
                    renderComp.renderInstanceID = renderService.AddMeshInstance(visualsComp.meshAssetID, transform._position, transform._rotation, transform._uniformScale);
                    // Entities still being built start with build mode on and progress at 0.
                    if (MWAGlobal.HasTagAll(index, Components.MWATags.CURRENTLY_BUILDING))
                    {
                        renderService.SetInstanceBuildBuilding(renderComp.renderInstanceID, true);
                        renderService.SetInstanceProgress(renderComp.renderInstanceID, 0);
                    }
                }
                catch (System.Exception e)
                {
                    // The stack trace is logged before the exception is rethrown, so the exception
                    // still ends this Run.
                    Debug.LogError(e.StackTrace);
                    throw e;
                }
            }

            // Entities that just entered filter_highlighting get highlighting on, with the
            // component's colour and alpha.
            if (filterInOutHighlighting.HasEntitiesInNewQueue())
            {
                foreach (var part in filterInOutHighlighting.added)
                {
                    RenderComponent comp = gworld.GetRenderComponent(part);
                    HighlightingComponent hComp = gworld.GetHighlightingComponent(part);
                    renderService.SetInstanceHighlighting(comp.renderInstanceID, true, hComp.color, hComp.alpha);
                }
                filterInOutHighlighting.ClearAddedQueue();
            }

            foreach (var (part, _) in filter_highlightingDirty)
            {
                ChangedComponent cComp = gworld.GetChangedComponent(part);
                // Only the HighlightingComponent.change flag triggers a resend, so other changes
                // on the same entity do not push highlighting again.
                if (cComp.IsChanged(HighlightingComponent.change))
                {
                    RenderComponent comp = gworld.GetRenderComponent(part);
                    HighlightingComponent hComp = gworld.GetHighlightingComponent(part);
                    renderService.SetInstanceHighlighting(comp.renderInstanceID, true, hComp.color, hComp.alpha);
                }
            }

            if (filterInOutHighlighting.HasEntitiesInRemovedQueue())
            {
                foreach (var part in filterInOutHighlighting.removed)
                {
                    // An entity can leave by being destroyed or by being retagged; highlighting is
                    // switched off only when the entity still exists and did not leave because of
                    // USE_ZONE_COLOR.
                    if (!world.HasTagAll(part, MWATags.USE_ZONE_COLOR) && world.IsEntityValid(part)) // still has highlighting component if USE_ZONE_COLOR 
                    {
                        RenderComponent comp = gworld.GetRenderComponent(part);
                        renderService.SetInstanceHighlighting(comp.renderInstanceID, false, 0, 0);
                    }
                }
                filterInOutHighlighting.ClearRemovedQueue();
            }
        }
    }
}
