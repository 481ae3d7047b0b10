/*
 * Makes clickable expedition interactables glimmer periodically, using one shared timer that
 * alternates between a 6 second pause and a 1.5 second active phase. When the pause ends,
 * interactables without highlighting get a glimmer-colored highlight at zero alpha. During the
 * active phase that alpha rises and falls. When the active phase ends, only highlights in the
 * glimmer color are removed, so other highlights are left alone.
 */
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    public partial class ExpeditionHighlightingSystem : DefaultSystem<EZInterWorld>
    {
        private EcsFilter<NoFilterData> filter_interactablesWithoutHighlighting,
            filter_interactableWithHighlighting;

        private float glimmerOpacity, glimmerPauseTime, glimmerActiveTime, glimmerTimer;
        /// <summary>
        /// True while in the pause phase, meaning the next timer expiry switches the glimmer on.
        /// </summary>
        private bool enableGlimmer;

        public ExpeditionHighlightingSystem(EZInterWorld world) : base(world)
        {
            glimmerOpacity = 0.75f;
            glimmerPauseTime = 6f;
            glimmerActiveTime = 1.5f;
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        public override void Init(EcsSystems systems)
        {
            // The first glimmer starts one full pause after Init.
            glimmerTimer = glimmerPauseTime;
            enableGlimmer = true;
        }

        public override void PreInit(EcsSystems systems)
        {
            filter_interactablesWithoutHighlighting = world.Filter<POIInteractableComponent>()
                .Exc<HighlightingComponent>().Inc<RenderComponent>().TagsSet(268435465ul).End();

            filter_interactableWithHighlighting = world.Filter<POIInteractableComponent>().Inc<HighlightingComponent>()
                .Inc<RenderComponent>().TagsSet(268435465ul).End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            glimmerTimer -= deltaTime;
            if (glimmerTimer <= 0)
            {
                if (enableGlimmer)
                {
                    // Adding to the timer instead of assigning it keeps any overshoot, so the
                    // phases don't drift with frame time.
                    glimmerTimer += glimmerActiveTime;
                    enableGlimmer = false;
                    foreach (var (interactableEntity, _) in filter_interactablesWithoutHighlighting)
                    {
                        if (world.GetPOIInteractableComponent(interactableEntity).isClickable)
                        {
                            ref var highlightingComponent = ref world.AddHighlightingComponent(interactableEntity);
                            highlightingComponent.color = glimmerColor;
                            highlightingComponent.alpha = 0f;
                        }
                    }
                }
                else
                {
                    glimmerTimer += glimmerPauseTime;
                    enableGlimmer = true;
                    foreach (var (interactableEntity, _) in filter_interactableWithHighlighting)
                    {
                        if (world.GetHighlightingComponent(interactableEntity).color == glimmerColor)
                            world.DelHighlightingComponent(interactableEntity);
                    }
                }
            }

            else if (!enableGlimmer)
            {
                // Triangle curve over the active phase: at timer 1.5 it is 0, at 0.75 it peaks at
                // 1, and at 0 it is back to 0. Multiplied by 0.75, the peak alpha is 0.75.
                var opacity = 1 - Mathf.Abs(glimmerTimer / glimmerActiveTime * 2 - 1);
                opacity *= glimmerOpacity;
                foreach (var (interactableEntity, _) in filter_interactableWithHighlighting)
                {
                    ref var highlightingComponent = ref world.GetHighlightingComponent(interactableEntity);
                    if (highlightingComponent.color == glimmerColor)
                    {
                        highlightingComponent.alpha = opacity;
                        // Each updated entity is flagged with FLAG_HIGHLIGHT on its
                        // ChangedComponent on every frame of the active phase.
                        world.GetOrAddChangedComponent(interactableEntity).MarkAsChanged(ChangedComponent.FLAG_HIGHLIGHT);
                    }
                }
            }
        }
    }
}
