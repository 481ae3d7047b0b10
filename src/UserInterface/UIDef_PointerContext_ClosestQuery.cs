/*
 * Adds an icon to the base pointer panel showing which resource the closest query result offers.
 * CreateUI spawns a pooled image in a one-column row and picks either the resource-slot query or
 * the work-area query from the current query data. It then subscribes to that query. Each change
 * shows the sprite of the closest entity's resource in white, or a warning-tinted empty icon when
 * no result exists or the result is occupied. OnDispose unsubscribes, resets the tint and returns
 * the image to the pool.
 */
using Components;
using Data;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.UIBuildingAreaQuery;
using System.IO;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.UI;
using static Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService.BuildingAreaQueryServiceData;
using static Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData;

namespace UserInterface
{
    /// <summary>
    /// The flag chooses which query the panel follows: true for the resource-slot query, false for
    /// the work-area query.
    /// </summary>
    public class UIDef_PointerContextData_ClosestQuery : UIDef_PointerContextData_Base
    {
        public bool isResourceSlot;
    }

    public class UIDef_PointerContext_ClosestQuery : UIDef_PointerContext_Base
    {
        [InjectService] private IUIBuildingAreaQueryService buildingAreaQueryService;

        /// <summary>
        /// Resource path of the image prefab that the pooled spawner instantiates.
        /// </summary>
        string imagePath = Path.Join("UI", "Elements", "image");

        private GMImageComponent iconOutput;

        private bool isResourceSlot;
        /// <summary>
        /// Holds the subscribed query so that the same instance can be read on changes and
        /// unsubscribed on dispose.
        /// </summary>
        private BuildingAreaQueryData query;

        public UIDef_PointerContext_ClosestQuery(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_PointerContextData_ClosestQuery pointerContextData)
            {
                isResourceSlot = pointerContextData.isResourceSlot;
                // Opens a single-row grid 40 units wide for the icon. EndContent closes it so that
                // later content does not land in this grid.
                AddContent_GridFixedRows(1, columnSize: 40, maxContentWidth: 40);
                iconOutput = UISpawner<GMImageComponent>.SpawnUI(imagePath, currentContainer);
                EndContent();

                if (isResourceSlot)
                {
                    query = buildingAreaQueryService.GetCurrentQueryData().resourceSlotQuery;
                }
                else
                {
                    query = buildingAreaQueryService.GetCurrentQueryData().workAreaQuery;
                }
                // The listener is added to whichever query was picked and is removed in
                // OnDispose.
                query.AddListener(OnWorkAreaQueryChanged);
            }
        }

        /// <summary>
        /// Runs for whichever query was picked, not only the work-area query.
        /// </summary>
        void OnWorkAreaQueryChanged()
        {
            if (query.ClosestResult.HasValue)
            {
                // Looks up the closest entity in its own packed world rather than in the world
                // resolved by the base class.
                EZEcsWorld ecsWorld = EcsWorld.GetPackedWorld<EZEcsWorld>(query.ClosestResult.Value.entity);
                // A slot that is already occupied is shown the same way as having no slot at all.
                if (ecsWorld.HasEntityOccupiedByComponent(query.ClosestResult.Value.entity))
                {
                    OutputNoResourceSlot();
                    return;
                }
                ResourceSlotComponent resourceComponent = ecsWorld.GetResourceSlotComponent(query.ClosestResult.Value.entity);
                Sprite sprite = assetService.GetSprite(resourceComponent.resource);
                iconOutput.sprite = sprite;
                // White clears any warning tint left by an earlier empty result.
                iconOutput.color = Color.white;
            }
            else
            {
                OutputNoResourceSlot();
            }
        }

        void OutputNoResourceSlot()
        {
            iconOutput.sprite = UIIcons.GetIconSprite("emptyWorkArea");
            iconOutput.color = UIManager.UISettings.GetColor("icon-default-warning");
        }

        public override void OnDispose()
        {
            base.OnDispose();

            // The icon exists only when CreateUI received closest-query data. The same check
            // therefore also guards the listener removal, since the listener was added only in
            // that case.
            if (iconOutput != null)
            {
                query.RemoveListener(OnWorkAreaQueryChanged);
                //pooled queue -> reset iconOutput color settings
                iconOutput.color = Color.white;
                UISpawner<GMImageComponent>.ReturnUI(iconOutput);
                iconOutput = null;
            }
        }
    }
}
