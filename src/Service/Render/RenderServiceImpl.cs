/*
 * Drives the custom renderer for a game session. It builds shader material variants and an
 * indirect renderer once. It turns the small-detail settings into mesh ID tables and a GPU lookup
 * buffer, merges those detail meshes into one mesh for the camera renderer, and binds textures and
 * draws every frame. Calls must come in order: InitializeAsync first, then OnNewSession or
 * OnSaveGameLoaded to build the mappings, then PassMapDataToRenderer, which reads them, and Tick
 * each frame. Mesh instance calls are forwarded to the indirect renderer, which OnExitSession
 * disposes and rebuilds with the same materials.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Framework;
using Framework.Services;
using Modsettings.EnvFluff;
using Renderer;
using Service.Asset;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using Core = Framework.Core;
using Random = UnityEngine.Random;


namespace Service.Render
{
    public class RenderServiceImpl : IRenderService
    {
        [InjectService]
        Terrain.ITerrainService terrainService;
        
        [InjectService]
        Asset.IAssetService assetService;

        [InjectService]
        GameplayCamera.IGameplayCameraService gameplayCameraService;
        
        /// <summary>
        /// Created in InitializeAsync and replaced in OnExitSession; every mesh instance method
        /// below forwards to whichever instance is current at the time of the call.
        /// </summary>
        Indirect.IndirectRendering indirectRendering;
        
        Material envFluffOpaqueMaterial;
        Material envFluffOpaqueVegetationMaterial;
        Material envFluffVegetationLeavesMaterial;

        /// <summary>
        /// Both stay null until CreateSmallDetail first runs; Tick checks them before writing, and
        /// later CreateSmallDetail calls reuse the existing objects instead of creating new ones.
        /// </summary>
        Material detailLeavesMaterial;
        Material detailOpaqueMaterial;

        /// <summary>
        /// Structured buffer holding one int per small-detail settings entry, namely that entry's
        /// terrain texture ID; rebuilt by CreateSmallDetailMeshMapping and handed out by
        /// GetMeshIDtoTextureIDBuffer.
        /// </summary>
        GraphicsBuffer meshIDToTextureBuffer;
        
        /// <summary>
        /// Packed as (1/terrain width, 1/terrain depth, max height, 0) in PassMapDataToRenderer and
        /// pushed to both detail materials on every Tick.
        /// </summary>
        Vector4 vegetationTerrainData;
        
        SmallDetailMeshIDMappings smallDetailMeshIDMappings;
        RendererMaterials materials;

        /// <summary>
        /// Holds the eight material variants shared with the indirect renderer; all come from two
        /// shaders and differ only by shader keywords and, for leaves, the cull setting.
        /// </summary>
        private class RendererMaterials
        {
            public Material opaque;
            public Material cutout;
            public Material decal;
            
            public Material vegetationOpaque;
            public Material vegetationLeaves;
            
            public Material opaqueAnimation;
            public Material cutoutAnimation;
            public Material decalAnimation;

            public RendererMaterials()
            {
                opaque = new Material(Shader.Find("Custom/Opaque"));
                
                cutout = new Material(Shader.Find("Custom/Opaque"));
                cutout.EnableKeyword("_CUSTOM_CUTOUT");

                decal = new Material(Shader.Find("Custom/Decal"));

                vegetationOpaque = new Material(Shader.Find("Custom/Opaque"));
                vegetationOpaque.EnableKeyword("_CUSTOM_VEGETATION");

                vegetationLeaves = new Material(Shader.Find("Custom/Opaque"));
                vegetationLeaves.EnableKeyword("_CUSTOM_VEGETATION");
                vegetationLeaves.EnableKeyword("_CUSTOM_CUTOUT");
                // A _Cull of 0 matches CullMode.Off, so leaves are drawn from both sides.
                vegetationLeaves.SetFloat("_Cull", 0f);

                // Copying a material carries its shader and keywords over, so each animation
                // variant is its base plus _CUSTOM_ANIMATION, and cutoutAnimation keeps
                // _CUSTOM_CUTOUT this way.
                opaqueAnimation = new Material(opaque);
                opaqueAnimation.EnableKeyword("_CUSTOM_ANIMATION");

                cutoutAnimation = new Material(cutout);
                cutoutAnimation.EnableKeyword("_CUSTOM_ANIMATION");

                decalAnimation = new Material(decal);
                decalAnimation.EnableKeyword("_CUSTOM_ANIMATION");
                
            }
        }

        /// <summary>
        /// Mesh ID tables built from the small-detail settings: allMeshes lists opaqueMeshes
        /// followed by vegetationMeshes, and both terrainData arrays are indexed by settings entry,
        /// giving that entry's slot in allMeshes and its terrain texture ID.
        /// </summary>
        private struct SmallDetailMeshIDMappings
        {
            public int[] opaqueMeshes;
            public int[] vegetationMeshes;
            public int[] allMeshes;
            public int[] terrainDataIDToMesh;
            public int[] terrainDataIDToTextureID;
        }
        
        public async Task InitializeAsync()
        {
            materials = new RendererMaterials();
            indirectRendering = new Indirect.IndirectRendering(materials.opaque, materials.cutout, materials.decal, materials.vegetationOpaque, materials.vegetationLeaves, materials.opaqueAnimation, materials.cutoutAnimation, materials.decalAnimation);
            await Task.Yield();
        }

        public void OnExitSession()
        {
            if (indirectRendering != null)
            {
                indirectRendering.Dispose();
            }
            // Rebuilt right after disposal with the same material objects, so Tick and the
            // instance calls in the next session find a live renderer and no new materials are
            // created.
            indirectRendering = new Indirect.IndirectRendering(materials.opaque, materials.cutout, materials.decal, materials.vegetationOpaque, materials.vegetationLeaves, materials.opaqueAnimation, materials.cutoutAnimation, materials.decalAnimation);
        }

        public void OnNewSession()
        {
            // Must run before PassMapDataToRenderer, because CreateSmallDetail iterates these
            // arrays and they are null in a default struct.
            smallDetailMeshIDMappings = CreateSmallDetailMeshMapping();
        }

        public void OnQuit()
        {
            indirectRendering.Dispose();
            if (meshIDToTextureBuffer != null)
            {
                meshIDToTextureBuffer.Release();
                meshIDToTextureBuffer.Dispose();
            }
        }

        public async Task OnSaveGameLoaded()
        {
            smallDetailMeshIDMappings = CreateSmallDetailMeshMapping();
            await Task.Yield();
        }
        
        /// <summary>
        /// Passes neccessary MapData to the renderer for creating render resources
        /// </summary>
        public void PassMapDataToRenderer()
        {
            // Example: a 1024 x 512 terrain with max height 200 gives (1/1024, 1/512, 200, 0);
            // multiplying a world X by 1/1024 maps 0..1024 onto 0..1.
            vegetationTerrainData = new Vector4(1.0f / terrainService.GetTerrainData().terrainSize.x, 1.0f / terrainService.GetTerrainData().terrainSize.y, terrainService.GetTerrainData().maxHeight, 0);
          
            CreateEnvironmentFluff();
            // Passed by ref but only read there; the mappings must already exist from OnNewSession
            // or OnSaveGameLoaded.
            CreateSmallDetail(ref smallDetailMeshIDMappings);
        }

        public GraphicsBuffer GetMeshIDtoTextureIDBuffer()
        {
            return meshIDToTextureBuffer;
        }

        /// <summary>
        /// renders all indirect stuff since it needs a lot of control over command buffer (and the use of ExternalCommandbuffer)
        /// for stuff like sorting etc...
        /// </summary>
        public void Tick(float deltaTime)
        {
            Vector3 position = gameplayCameraService.GetPosition();
            Vector3 positionDolly = gameplayCameraService.GetCurrentCameraDollyPosition();

            // Height of the camera above its dolly point; a camera at y 80 over a dolly at y 20
            // gives 60.
            float cameraDistance = position.y - positionDolly.y;
            CameraRenderer.Instance.SetCameraDistanceToGround(cameraDistance);

            // Texture arrays are rebound every frame, so shaders always sample whatever arrays the
            // asset service returns right now.
            Shader.SetGlobalTexture("_Tex0Array", assetService.GenericTextures(0));
            Shader.SetGlobalTexture("_Tex1Array", assetService.GenericTextures(1));
            Shader.SetGlobalTexture("_Tex2Array", assetService.GenericTextures(2));

            Shader.SetGlobalTexture("_Tex0VegetationOpaqueArray", assetService.OpaqueVegetationTextures(0));
            Shader.SetGlobalTexture("_Tex1VegetationOpaqueArray", assetService.OpaqueVegetationTextures(1));

            Shader.SetGlobalTexture("_Tex0VegetationLeavesArray", assetService.LeavesTextures(0));
            Shader.SetGlobalTexture("_Tex1VegetationLeavesArray", assetService.LeavesTextures(1));
            
            Shader.SetGlobalTexture("_AlphaTexArray", assetService.GenericAlphaTextures());
            Shader.SetGlobalTexture("_AlphaTexArrayTEMP", assetService.GenericAlphaTextures());

            // These material-level textures are set in addition to the globals above; each block
            // is skipped until its material exists.
            if (envFluffOpaqueVegetationMaterial != null)
            {
                envFluffOpaqueVegetationMaterial.SetTexture("_Tex0Array", assetService.OpaqueVegetationTextures(0));
                envFluffOpaqueVegetationMaterial.SetTexture("_Tex1Array", assetService.OpaqueVegetationTextures(1));
            }

            if (envFluffVegetationLeavesMaterial != null)
            {
                envFluffVegetationLeavesMaterial.SetTexture("_Tex0Array", assetService.LeavesTextures(0));
                envFluffVegetationLeavesMaterial.SetTexture("_Tex1Array", assetService.LeavesTextures(1));
            }

            if (detailOpaqueMaterial != null)
            {
                // Terrain maps are read from the terrain service on every frame rather than
                // cached.
                detailOpaqueMaterial.SetTexture("_TerrainHeight", terrainService.GetTerrainData().heightmap);
                detailOpaqueMaterial.SetTexture("_TerrainDataMap", terrainService.GetTerrainData().Datamap);
                detailOpaqueMaterial.SetVector("_VegetationTerrainData", vegetationTerrainData);
            }

            if (detailLeavesMaterial != null)
            {
                detailLeavesMaterial.SetTexture("_Tex0Array", assetService.LeavesTextures(0));
                detailLeavesMaterial.SetTexture("_Tex1Array", assetService.LeavesTextures(1));
                detailLeavesMaterial.SetTexture("_TerrainHeight", terrainService.GetTerrainData().heightmap);
                detailLeavesMaterial.SetTexture("_TerrainDataMap", terrainService.GetTerrainData().Datamap);
                detailLeavesMaterial.SetVector("_VegetationTerrainData", vegetationTerrainData);
            }

            // Drawing goes into the camera renderer's external command buffer, after every texture
            // above has been bound for this frame.
            indirectRendering.Render(Camera.main, Renderer.CameraRenderer.Instance.ExternalCommandBuffer, deltaTime, false);
        }
        
        
        /// <summary>
        /// Takes one mesh per ID in meshMapping.allMeshes (the first opaque mesh, otherwise the
        /// first leaves mesh) and merges them in that order. The result goes to the camera renderer
        /// together with the two detail materials, the per-mesh draw ranges and the terrain maps.
        /// </summary>
        private void CreateSmallDetail(ref SmallDetailMeshIDMappings meshMapping)
        {
            // A fixed seed makes every following UnityEngine.Random draw repeat the same sequence
            // each time this method runs.
            Random.InitState(42);
            
            if (detailLeavesMaterial == null)
            {
                detailLeavesMaterial = new Material(Shader.Find("Custom/DetailVegetationLeaves"));
            }
            
            if (detailOpaqueMaterial == null)
            {
                detailOpaqueMaterial = new Material(Shader.Find("Custom/Detail"));
            }
			
            List<Mesh> meshesToMerge = new List<Mesh>();
			
            // Order matters: entry i of meshesToMerge becomes draw range i, and allMeshes lists
            // opaque IDs before vegetation IDs, which matches the material split below.
            for (int i = 0; i < meshMapping.allMeshes.Length; i++)
            {
                MeshData meshAssetData = assetService.GetMesh(meshMapping.allMeshes[i]);
				
                Mesh meshOutput = null;
				
                if (meshAssetData.opaque != null && meshAssetData.opaque.Length > 0)
                {
                    meshOutput = meshAssetData.opaque[0];
                }
                else
                {
                    meshOutput = meshAssetData.vegetationLeaves[0];
                }
				
                meshesToMerge.Add(meshOutput);
            }

            var materials = new DetailPlacement.MultiDrawMaterial[2];
			
            // The two ranges split the draw list at the opaque count; with 3 opaque and 2
            // vegetation meshes the opaque material gets (0, 3) and the leaves material (3, 2).
            materials[0] = new DetailPlacement.MultiDrawMaterial(detailOpaqueMaterial, 0, meshMapping.opaqueMeshes.Length);
            materials[1] = new DetailPlacement.MultiDrawMaterial(detailLeavesMaterial, meshMapping.opaqueMeshes.Length, meshMapping.vegetationMeshes.Length);

            MultiDrawCommandRequest.DrawData.MultiDrawData[] multiDrawData = new MultiDrawCommandRequest.DrawData.MultiDrawData[meshesToMerge.Count];
            // Every source mesh is read with the vegetation-leaves vertex struct and layout, so
            // opaque and leaves meshes alike must store vertex stream 0 in that layout.
            CreateMergedMesh<Assets.MeshAsset.VertexDataVegetationLeaves>(meshesToMerge, out Mesh mergedMesh, ref multiDrawData, Assets.MeshAsset.vegetationLeavesLayout);

            Renderer.CameraRenderer.Instance.SetupDetail(mergedMesh, materials, terrainService.GetTerrainData().heightmap, terrainService.GetTerrainData().Datamap,
                terrainService.GetTerrainData().maskmap, terrainService.GetTerrainData().maxHeight, new Vector2(terrainService.GetTerrainData().terrainSize.x, terrainService.GetTerrainData().terrainSize.y), multiDrawData, meshMapping.terrainDataIDToMesh);
        }

        private void CreateEnvironmentFluff()
        {
        }

        private Vector3 UnpackTerrainNormal(Color color)
        {
            Vector2 normalXZ = new Vector2(color.r * 2 - 1, color.g * 2 - 1);
            
            float normalY = Mathf.Sqrt(1.0f - Vector2.Dot(normalXZ, normalXZ));

            return new Vector3(normalXZ.x, normalY, normalXZ.y);
        }

        private float GetTerrainSteepness(Vector3 normal)
        {
            return 1.0f - normal.y;
        }

        /// <summary>
        /// Concatenates the vertex and index data of all meshes into one mesh and records, for each
        /// source mesh, where its indices start, how many there are and which vertex they count
        /// from. Indices are copied unchanged, so a draw of range i must add startVertex as its
        /// base vertex. Example: mesh A with 100 vertices and 300 indices, then mesh B with 50 and
        /// 120, gives B startVertex 100, startIndex 300, indexCount 120.
        /// </summary>
        private void CreateMergedMesh<TVertexData>(List<UnityEngine.Mesh> meshes, out UnityEngine.Mesh mergedMesh,
            ref MultiDrawCommandRequest.DrawData.MultiDrawData[] multiDrawData, VertexAttributeDescriptor[] layout) where TVertexData : struct
        {
            mergedMesh = new UnityEngine.Mesh();

            //Combine meshes vertex and index to single data block
            int vertexCountTotal = 0;
            int indexCountTotal = 0;

            // The first pass only sums the sizes, so both buffers can be allocated once at their
            // final length.
            for (int i = 0; i < meshes.Count; ++i)
            {
                var mesh = meshes[i];
                vertexCountTotal += mesh.vertexCount;
                indexCountTotal += mesh.triangles.Length;
            }

            int currentVertexLocation = 0;
            int currentIndexLocation = 0;
            
            int[] indices = new int[indexCountTotal];
            
            mergedMesh.SetIndexBufferParams(indexCountTotal, IndexFormat.UInt32);
            mergedMesh.SetVertexBufferParams(vertexCountTotal, layout);
            
            NativeArray<TVertexData> newVertexData = new NativeArray<TVertexData>(vertexCountTotal, Allocator.Temp);

            for (int i = 0; i < meshes.Count; ++i)
            {
                var mesh = meshes[i];
                // Read-only mesh data must be disposed after use, which happens at the end of each
                // iteration.
                var meshData = Mesh.AcquireReadOnlyMeshData(mesh);

                // Reinterprets stream 0 of the mesh as TVertexData; the array length is the
                // stream's byte size divided by the struct size.
                var vertexData = meshData[0].GetVertexData<TVertexData>();
       
                Array.Copy(mesh.triangles, 0, indices, currentIndexLocation, mesh.triangles.Length);
                NativeArray<TVertexData>.Copy(vertexData, 0, newVertexData, currentVertexLocation, vertexData.Length);
                
                multiDrawData[i].startVertex = (uint)currentVertexLocation;
                multiDrawData[i].indexCount = (uint)mesh.triangles.Length;
                multiDrawData[i].startIndex = (uint)currentIndexLocation;
                
                currentVertexLocation += mesh.vertexCount;
                currentIndexLocation += mesh.triangles.Length;

                meshData.Dispose();
            }

            
            // DontValidateIndices skips Unity's check of the indices against the vertex count.
            mergedMesh.SetVertexBufferData(newVertexData, 0, 0, vertexCountTotal, dataStreamIndex: 0, MeshUpdateFlags.DontValidateIndices);
            mergedMesh.SetIndexBufferData(indices, 0, 0, indices.Length, MeshUpdateFlags.DontValidateIndices);

            mergedMesh.subMeshCount = 1;

            SubMeshDescriptor subMesh = default;
            subMesh.baseVertex = 0;
            // Bounds are a fixed unit box at the origin, and DontRecalculateBounds below stops
            // Unity from replacing them with bounds computed from the vertices.
            subMesh.bounds = new Bounds(Vector3.zero, Vector3.one);
            subMesh.indexCount = indexCountTotal;
            subMesh.indexStart = 0;
            subMesh.topology = MeshTopology.Triangles;
            
            mergedMesh.SetSubMesh(0, subMesh, MeshUpdateFlags.DontRecalculateBounds);

            mergedMesh.bounds = subMesh.bounds;
            mergedMesh.name = "MergedMesh";
 
            // Passing false keeps the CPU-side copy, so the mesh stays readable after upload.
            mergedMesh.UploadMeshData(false);
        }

        /// <summary>
        /// Dedupes the settings' mesh IDs by type and lays them out opaque first. It then maps each
        /// settings entry to its slot in that layout and to its terrain texture ID, and uploads the
        /// texture IDs to the GPU. Example: entries (7 OPAQUE, 9 VEGETATION, 7 OPAQUE) give
        /// allMeshes [7, 9] and terrainDataIDToMesh [0, 1, 0]. Entries of any other type stay out
        /// of the sets and map to -1.
        /// </summary>
        SmallDetailMeshIDMappings CreateSmallDetailMeshMapping()
        {
            SmallDetail detailSettings = assetService.GetSettings().environmentFluff.smallDetail;

            HashSet<int> opaqueMeshSet = new HashSet<int>();

            HashSet<int> vegetationMeshSet = new HashSet<int>();

            List<EnvFluffMesh> allMeshes = detailSettings.AllMeshes;

            foreach (var mesh in allMeshes)
            {
                if (mesh.meshType == EnvFluffMesh.MeshType.OPAQUE)
                {
                    if (!opaqueMeshSet.Contains(mesh.meshID))
                    {
                        opaqueMeshSet.Add(mesh.meshID);
                    }
                }
                else if (mesh.meshType == EnvFluffMesh.MeshType.VEGETATION)
                {
                    if (!vegetationMeshSet.Contains(mesh.meshID))
                    {
                        vegetationMeshSet.Add(mesh.meshID);
                    }
                }

            }

            // HashSet enumeration order decides each ID's slot, and that same order is carried
            // into allMeshes and the merged mesh.
            int[] opaqueMeshes = new int[opaqueMeshSet.Count];
            int index = 0;
            foreach (var set in opaqueMeshSet)
            {
                opaqueMeshes[index] = set;
                index++;
            }

            int[] vegetationMeshes = new int[vegetationMeshSet.Count];
            index = 0;

            foreach (var set in vegetationMeshSet)
            {
                vegetationMeshes[index] = set;
                index++;
            }

            int[] allMeshesArray = new int[opaqueMeshes.Length + vegetationMeshes.Length];

            index = 0;
            for (int i = 0; i < opaqueMeshes.Length; i++)
            {
                allMeshesArray[index] = opaqueMeshes[i];
                index++;
            }

            for (int i = 0; i < vegetationMeshes.Length; i++)
            {
                allMeshesArray[index] = vegetationMeshes[i];
                index++;
            }
            
            int[] dataIDToMeshIDArray = new int[allMeshes.Count];
            int[] terrainTexIDToMeshID = new int[allMeshes.Count];

            for (int i = 0; i < allMeshes.Count; i++)
            {
                var envMesh = allMeshes[i];
                // An ID listed as both opaque and vegetation appears twice in allMeshesArray, and
                // the lookup returns its first, opaque slot.
                dataIDToMeshIDArray[i] = GetIndexInIntArray(allMeshesArray, envMesh.meshID);
                terrainTexIDToMeshID[i] = allMeshes[i].terrainTextureID;
            }

            // The old buffer is released before a new one is made, so a new session or a loaded
            // save does not keep the previous GPU allocation.
            if (meshIDToTextureBuffer != null)
            {
                meshIDToTextureBuffer.Release();
                meshIDToTextureBuffer.Dispose();
                meshIDToTextureBuffer = null;
            }
            
            // Stride 4 is the size of one int.
            meshIDToTextureBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, terrainTexIDToMeshID.Length, 4);
            meshIDToTextureBuffer.SetData(terrainTexIDToMeshID);
            
            return new SmallDetailMeshIDMappings()
            {
                allMeshes = allMeshesArray, opaqueMeshes = opaqueMeshes, terrainDataIDToMesh = dataIDToMeshIDArray, terrainDataIDToTextureID = terrainTexIDToMeshID,
                vegetationMeshes = vegetationMeshes
            };
        }

        /// <summary>
        /// Linear search that returns the first matching index, or -1 when the ID is absent.
        /// </summary>
        int GetIndexInIntArray(int[] meshIDs, int id)
        {
            for (int i = 0; i < meshIDs.Length; i++)
            {
                if (meshIDs[i] == id)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the indirect renderer's ID for the new instance; the methods below take that ID.
        /// </summary>
        public uint AddMeshInstance(int meshID, Vector3 position, Quaternion rotation, float scale)
        {
            return indirectRendering.AddInstance(meshID, position, rotation, scale);
        }

        public void UpdateMeshInstanceTRS(uint instanceID, Vector3 position, Quaternion rotation, float scale)
        {
            indirectRendering.UpdateInstanceTRS(instanceID, position, rotation, scale);
        }

        public void UpdateMeshInstanceScale(uint instanceID, float scale)
        {
            indirectRendering.UpdateInstanceScale(instanceID, scale);
        }
        
        public void UpdateInstanceAnimationState(uint instanceID, ushort sampleA, ushort sampleB, float lerpFactor)
        {
            indirectRendering.UpdateInstanceAnimationState(instanceID, sampleA, sampleB, lerpFactor);
        }
        
        public void PlayInstanceAnimation(uint instanceID, int animationID, bool loop, int nextAnimationID = -1)
        {
            indirectRendering.PlayInstanceAnimation(instanceID, animationID, loop, nextAnimationID);
        }

        public void StopInstanceAnimation(uint instanceID)
        {
            indirectRendering.StopInstanceAnimation(instanceID);
        }

        public void GetInstanceAnimationBoneData(uint instanceID, byte boneID, ref Vector3 position, ref Quaternion rotation)
        {
            indirectRendering.GetInstanceAnimationBoneData(instanceID, boneID, ref position, ref rotation);
        }

        public void TransformByInstanceAnimationBoneData(uint instanceID, byte boneID, ref Vector3 position,
            ref Quaternion rotation)
        {
            indirectRendering.TransformByInstanceAnimationBoneData(instanceID, boneID, ref position, ref rotation);
        }

        public void SetInstanceHighlighting(uint instanceID, bool enable, HighlightingComponent.HighlightingColor color, float alpha)
        {
            indirectRendering.SetInstanceHighlighting(instanceID, enable, color, alpha);
        }

        public void SetInstanceBuildBuilding(uint instanceID, bool enable)
        {
            indirectRendering.SetInstanceBuildBuilding(instanceID, enable);
        }

        public void SetInstanceProgress(uint instanceID, float progress)
        {
            indirectRendering.SetInstanceProgress(instanceID, progress);
        }
        
        public void RemoveMeshInstance(uint instanceID)
        {
            indirectRendering.RemoveInstance(instanceID);
        }
    }
}
