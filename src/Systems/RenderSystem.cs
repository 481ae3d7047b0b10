/*
 * Pushes transform changes of rendered entities to the render service and to any attached
 * GameObject. Only entities with a TransformChangedComponent are touched. Entities counted as
 * visible get their current position, rotation and uniform scale, and their GameObject is
 * activated. Entities counted as invisible have their mesh instance moved to a fixed far point and
 * their GameObject deactivated. The constructor decides which tag rule defines visibility.
 */
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;
using Framework.Services;

namespace Systems
{
    using Components;
    using static Extensions;

    public class RenderSystem : DefaultSystem<EcsWorld>
    {
        [InjectService]
        private Service.Render.IRenderService renderService = null;

        EcsFilter<NoFilterData> filter_visibleRenderers;
        EcsFilter<NoFilterData> filter_invisibleRenderers;

        ulong entityTags = 0;
        bool useIsVisibleTag = false;

        /// <summary>
        /// entityTags arrives as a uint and is widened to ulong, so callers can request only the
        /// lower 32 tag bits; IS_VISIBLE is then forced on or off in the mask to match
        /// useIsVisibleTag.
        /// </summary>
        public RenderSystem(EcsWorld world, uint entityTags = 0, bool useIsVisibleTag = false) : base(world)
        {
            this.entityTags = entityTags;
            this.useIsVisibleTag = useIsVisibleTag;

            if (this.useIsVisibleTag)
            {
                this.entityTags |= MWATags.IS_VISIBLE;
            }
            else
            {
                this.entityTags &= ~MWATags.IS_VISIBLE;
            }
        }

        public override void PreInit(EcsSystems systems)
        {
            // Visible means having every tag in entityTags and not having IS_INVISIBLE; with
            // useIsVisibleTag, that includes having IS_VISIBLE.
            filter_visibleRenderers = world.Filter<RenderComponent>().TagsSet(entityTags).TagsNotSet(MWATags.IS_INVISIBLE).Inc<TransformComponent>().Inc<TransformChangedComponent>().End();
            // With useIsVisibleTag, any entity lacking IS_VISIBLE is hidden; otherwise only
            // IS_INVISIBLE hides an entity, and one missing the other requested tags is left alone
            // by both loops.
            if (useIsVisibleTag)
            {
                filter_invisibleRenderers = world.Filter<RenderComponent>().TagsNotSet(MWATags.IS_VISIBLE).Inc<TransformComponent>().Inc<TransformChangedComponent>().End();
            }
            else
            {
                filter_invisibleRenderers = world.Filter<RenderComponent>().TagsSet(MWATags.IS_INVISIBLE).Inc<TransformComponent>().Inc<TransformChangedComponent>().End();
            }
            
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var (index, _) in filter_visibleRenderers)
            {
                ref RenderComponent renderComp = ref gworld.GetRenderComponent(index);
                TransformComponent transform = gworld.GetTransformComponent(index);

                // The instance id is the one SetupRendererSystem stored when it added the
                // RenderComponent.
                renderService.UpdateMeshInstanceTRS(renderComp.renderInstanceID, transform._position, transform._rotation, transform._uniformScale);

                if (renderComp._gameObject != null)
                {
                    renderComp._gameObject.SetActive(true);
                    renderComp._gameObject.transform.position = transform._position;
                    renderComp._gameObject.transform.rotation = transform._rotation;

                    // A scale of 0 or below leaves the GameObject's current scale unchanged.
                    if (transform._uniformScale > 0) // TEMP: for entities, that don't use transform.
                        renderComp._gameObject.transform.localScale = new Vector3(transform._uniformScale, transform._uniformScale, transform._uniformScale);
                }
            }

            foreach (var (index, _) in filter_invisibleRenderers)
            {
                ref RenderComponent renderComp = ref gworld.GetRenderComponent(index);

                // The instance is kept, moved to a fixed far point with identity rotation and
                // scale 1, so the first loop can restore it once the entity counts as visible and
                // its transform changes.
                renderService.UpdateMeshInstanceTRS(renderComp.renderInstanceID, new Vector3(-10000, 0, -10000), Quaternion.identity, 1); // BAD, but needed as long as tags don't trigger instant component add/delete.

                if (renderComp._gameObject != null)
                {
                    renderComp._gameObject.SetActive(false);
                }
            }
        }

        public override void Destroy(EcsSystems systems)
        {
        }
    }
}
