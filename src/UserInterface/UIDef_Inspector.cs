/*
 * Base class for inspectors of a single entity in a world of type TWorld. The calls must run in
 * order: PreCreateUI, then CreateUI, then PostCreateUI. PreCreateUI reads the entity id from the
 * data and resolves its world and entity definition. It plays the entity's click sound and starts
 * the field-of-influence and proximity-buff queries. In building mode, it opens a pointer-context
 * view when neither query gives a work area. CreateUI lays out the header, the main content and
 * the footer, then points the current container back at the main content so subclasses add their
 * rows there. PostCreateUI reopens the entity UI when the entity is marked for destruction or
 * destroyed, and the queries are reset when subscriptions are removed.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Audio;
using Service.Building;
using Service.IngameUI;
using Service.UI;
using Service.UIBuildingAreaQuery;
using Components;
using System.Collections.Generic;
using UnityEngine;
using Leopotam.EcsLite;
using System;

namespace UserInterface
{
    public class UIDef_Inspector<TWorld> : UIDefinitionEZ2 where TWorld : EcsWorld, IGlobalEcsWorld
    {
        [InjectService] protected IAssetService assetService;
        [InjectService] protected IUIService uiService;
        [InjectService] protected IIngameUIService ingameUIService;
        [InjectService] protected IUIBuildingAreaQueryService buildingAreaQueryService;
        [InjectService] protected IBuildingService buildingService;
        [InjectService] protected IAudioService audioService;

        /// <summary>
        /// Set from data in PreCreateUI and used by every later step.
        /// </summary>
        protected int entity;
        protected TWorld world;

        protected EntityDefinition entityDefinition;

        protected UIHeaderInspectorZone headerContent;
        protected UIFooterAttached footerContent;

        /// <summary>
        /// Set only when the destroy callback fires; because it is protected, subclasses can read
        /// it.
        /// </summary>
        protected bool entityDestroyed;

        /// <summary>
        /// Overridable prefab names for the header and the main content.
        /// </summary>
        protected virtual string HeaderType => "header_inspector_base";
        protected virtual string ContentType => "content_footer";

        public UIDef_Inspector(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void PreCreateUI(object data = null)
        {
            base.PreCreateUI(data);

            // The data must be a boxed int entity id, otherwise this cast throws.
            entity = (int)data;
            world = EcsWorld.GetPackedWorld<TWorld>(entity);

            // Without an entity definition component, it returns here, so no sound plays, no
            // queries start and entityDefinition stays null.
            if (world.HasEntityDefinitionComponent(entity))
            {
                int entityDefinitionId = world.GetEntityDefinitionComponent(entity).entityDefinitionID;
                entityDefinition = assetService.GetEntityDefinition(entityDefinitionId);
            }
            else
            {
                return;
            }

            if (world.HasAudioOnClickComponent(entity, out AudioOnClickComponent audioOnClickComponent))
            {
                audioService.PlaySoundUIOnClick(audioOnClickComponent.SoundHash, false);
            }

            bool inBuildingMode = buildingService.GetBuildingModeActiveObservable().Value;

            bool showFieldOfInfluencePointerContext = false;
            // A failed field-of-influence query flags the pointer context only in building mode;
            // outside it, a failure shows nothing.
            if (!buildingAreaQueryService.TryInitializeFieldOfInfluenceQuery(entity, inBuildingMode, true))
            {
                if (inBuildingMode)
                {
                    showFieldOfInfluencePointerContext = true;
                }
            }

            // A proximity-buff query that yields a buff-trigger work area overrides the flag, so
            // the pointer context stays closed.
            if (entityDefinition != null)
            {
                buildingAreaQueryService.TryQueryForAllProximityBuffs(entity, entityDefinition, !inBuildingMode);
                if (buildingAreaQueryService.GetCurrentQueryData().buffTriggerWorkAreaQuery != null)
                {
                    showFieldOfInfluencePointerContext = false;
                }
            }

            // Example: in building mode, with a failed field-of-influence query and no buff work
            // area, the PointerContext view opens for this entity.
            if (showFieldOfInfluencePointerContext)
            {
                uiService.OpenView(CanvasType.Ingame, "PointerContext", new UIView_PointerContextData() { entity = entity }, false);
            }
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            SetupHeader();
            // Closed at once so the footer is added as a sibling after it, and the current
            // container is pointed back into it afterwards.
            GMContent mainContent = AddContent(ContentType);
            EndContent();

            SetupFooter();

            // Later AddX calls, including those from subclasses, now land inside the main content.
            SetCurrentContainer(mainContent.container);
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
            // Watches MARKED_FOR_DESTRUCTION on the entity. When that tag is set, or the entity is destroyed,
            // the UI for the entity is opened again, so the inspector rebuilds or closes to match.
            dataService.SubscribeToTags(this, entity, EntityTagBits.MARKED_FOR_DESTRUCTION,
                (_entity, setTags, unsetTags) =>
                {
                    // Only setting the tag reacts; unsetting it is ignored.
                    if (setTags.HasBitsAll(EntityTagBits.MARKED_FOR_DESTRUCTION))
                    {
                        uiService.OpenUIForEntity(_entity, false, true);
                    }
                },
                (_entity) =>
                {
                    entityDestroyed = true;
                    uiService.OpenUIForEntity(_entity, false, true);
                }
            );
        }

        /// <summary>
        /// Empty hooks for subclasses. CreateUI calls SetupFooter after the main content is closed.
        /// </summary>
        protected virtual void SetupFooter() { }
        protected virtual void SetupFooterContent() { }

        /// <summary>
        /// Adds the header with localization hash 0; subclasses override this to fill in the name
        /// and zone.
        /// </summary>
        protected virtual UIHeaderInspectorZone SetupHeader()
        {
            headerContent = AddLocalizedHeader(HeaderType, 0) as UIHeaderInspectorZone;
            return headerContent;
        }

        protected override void OnSubscriptionsRemoved()
        {
            // Clears the queries that PreCreateUI started.
            buildingAreaQueryService.ResetCurrentQueries();
        }

        public override void OnDispose()
        {
            base.OnDispose();
            entityDefinition = null;
        }

        /// <summary>
        /// Attaches a custom tooltip to the button. It has the title hash, a single localized entry
        /// with the description hash, no icons, and optional sub-definitions keyed by type. The
        /// button's RectTransform serves as the anchor.
        /// </summary>
        protected void SetCustomTooltip(UIButton button, int title, int description, Dictionary<System.Type, object> subDefinitionsToAppend = null)
        {
            UIDef_CustomTooltipData tooltipDataOutputInfo = new UIDef_CustomTooltipData()
            {
                titleLocaHash = title,
                titleIcon = null,
                entries = new List<UITooltipEntryData>()
                    {
                        new UITooltipEntryDataLocalized(){ text = description, icon = null, addBorderBelow = false }
                    },
                subDefinitionsToSpawn = subDefinitionsToAppend
            };

            button.SetTooltipData(
                new TooltipData(
                    button.transform as RectTransform,
                    typeof(UIDef_CustomTooltip),
                    tooltipDataOutputInfo
                )
            );
        }
    }
}
