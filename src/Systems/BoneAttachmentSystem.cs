/*
 * Keeps meshes that hang off settler bones lined up with those bones. BoneAttachmentSystem_Init
 * handles entities tagged as needing morph init: it clears their attached mesh instance ID and
 * attaches a new mesh, chosen by whether the inventory-visuals tag is set. BoneAttachmentSystem
 * then runs on every settler each update. It reads the bone's animated pose from the render
 * service, turns it into world space with the entity's transform, and writes it to the attached
 * mesh instance. Both systems build their filters in PreInit, so Run works only after PreInit has
 * been called.
 */
using Components;
using Service.EntityManager;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class BoneAttachmentSystem_Init : DefaultSystem<EZEcsWorld>
    {
        public BoneAttachmentSystem_Init(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            // Selects entities that need their attachment rebuilt: they carry processing, render
            // and transform data, have the morph-init tag set, and are not being demolished.
            reinit = world.Filter<BoneAttachmentComponent>()
                .Inc<ProcessingFluffComponent>()
                .Inc<RenderComponent>()
                .Inc<TransformComponent>()
                .TagsSet(TagType.Visuals_Morph_requireInit)
                .TagsNotSet(TagType.DemolitionInProgressMask)
                .End(EntityManager.MAX_ENTITY_COUNT);
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach ((int entity, _) in reinit)
            {
                ref ProcessingFluffComponent processingFluff = ref world.GetProcessingFluffComponent(entity);
                // Clears the old instance ID before SetBoneAttachment is called, so the attachment
                // is created afresh rather than reusing a stale mesh instance.
                world.GetBoneAttachmentComponent(entity).instanceID = 0;

                // With the inventory-visuals tag set, the mesh for the end of processing is
                // attached; otherwise the mesh for the way there is used.
                if (world.HasTagAll(entity, TagType.VisualsInInventory_set))
                {
                    SettlerVisualsSystem_Process.SetBoneAttachment(world, entity, renderService, assetService, processingFluff.meshAtEnd);
                }
                else
                {
                    SettlerVisualsSystem_Process.SetBoneAttachment(world, entity, renderService, assetService, processingFluff.meshOnWay);
                }
            }
        }
    }
    public partial class BoneAttachmentSystem : DefaultSystem<EZEcsWorld>
    {
        public BoneAttachmentSystem(EZEcsWorld world) : base(world) { }

        #region systems

        public override void Destroy(EcsSystems systems) {
        }

        public override void Init(EcsSystems systems) {
        }

        public override void PreInit(EcsSystems systems) {
            // Each settler that has a bone attachment, render, visuals and transform data and is
            // not being demolished is updated every run.
            settlers = world.Filter<BoneAttachmentComponent>()
                .Inc<RenderComponent>()
                .Inc<VisualsComponent>()
                .Inc<TransformComponent>()
                .TagsSet(TagType.IsSettler)
                .TagsNotSet(TagType.DemolitionInProgressMask)
                .End(EntityManager.MAX_ENTITY_COUNT);
        }

        // dependency ProcessingAssetSystem - SettlerModelSystem - Renderservice, Settlers must be in Place!
        public override void Run(EcsSystems systems, float deltaTime = 0) {

            foreach ((int entity, _) in settlers)
            {
                ref TransformComponent transformComponent = ref world.GetTransformComponent(entity);
                ref RenderComponent instance = ref world.GetRenderComponent(entity);

                ref BoneAttachmentComponent boneAttachmentComponent = ref world.GetBoneAttachmentComponent(entity);
                // The position starts at the origin and the rotation at the entity's own rotation;
                // the bone data call then adjusts both in place through the refs.
                Vector3 localPosition = Vector3.zero;
                Quaternion localRotation = transformComponent._rotation;
                renderService.TransformByInstanceAnimationBoneData(instance.renderInstanceID, boneAttachmentComponent.boneID, ref localPosition, ref localRotation);

                // The position comes out relative to the entity, so it is converted to world space
                // before the mesh instance is moved there.
                transformComponent.ConvertToWorldSpace(ref localPosition);

                // Only the attached mesh instance is moved, using the world position and the
                // rotation the bone data produced.
                renderService.UpdateMeshInstanceTRS(boneAttachmentComponent.instanceID, localPosition, localRotation);
            }
        }

        #endregion systems

    }
}
