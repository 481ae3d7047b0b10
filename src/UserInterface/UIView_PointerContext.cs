/*
 * Shows a context panel near the entity under the pointer and picks which definition to spawn from
 * the kind of component in the data it receives. Opening the view and later broadcasts both run
 * the same setup, which first drops every earlier subscription so only the current entity's
 * observables stay live. The panel follows the field-of-influence position while that move mode is
 * active, and the entity's transform otherwise. Construction and debuff malus observables decide
 * whether the content container is shown, but only in the debuff and fallback cases that allow
 * toggling.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.FieldOfInfluence;
using Service.IngameUI;
using Service.ZoneOccupation;
using UnityEngine;
using static Service.FieldOfInfluence.IFieldOfInfluenceService;

namespace UserInterface
{
    public partial class UIView_PointerContext : UIView
    {
        #region UI Setup

        public override string ViewType => "PointerContext";

        [SerializeField]
        private GMAnimatedContainer contentContainer;

        #endregion

        #region Fields

        [InjectService]
        private IFieldOfInfluenceService fieldOfInfluenceService;
        [InjectService]
        private IZoneOccupationService zoneOccupationService;
        [InjectService]
        private IIngameUIService ingameUIService;

        /// <summary>
        /// This holds the spawned definition for the current data. In the debuff case it is the
        /// same object as deBuffDefinition.
        /// </summary>
        private UIDef_PointerContext_Base pointerContextDefinition = null;
        private UIDef_PointerContext_DeBuff deBuffDefinition = null;

        private int entity = 0;
        private int yOffset = 10;

        /// <summary>
        /// This is set only for the debuff and fallback definitions. With any other definition,
        /// malus changes never show or hide the container.
        /// </summary>
        private bool allowToggling = false;
        /// <summary>
        /// This is read again on each data update, so the position source chosen at subscription
        /// time matches the mode that is active then.
        /// </summary>
        private bool useFieldOfInfluencePosition = false;
        #endregion

        #region Init
        protected override void OnInitialize()
        {
            base.OnInitialize();

            contentContainer.Initialize();
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            OnDataReceived(data);
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);
            OnDataReceived(data);
        }

        private void OnDataReceived(object data)
        {
            // Both opening and broadcasts land here, so subscriptions to a previous entity's
            // transform or malus observables are removed before new ones are made.
            dataService.UnsubscribeAll(this);
            // While zone occupation mode is active no context content is built; the view closes
            // itself instead.
            if (zoneOccupationService.IsZoneOccupationModeActive())
            {
                uiService.CloseView(CanvasType.Ingame, ViewType);
                return;
            }

            // Clears state left by the previous data, so a non-debuff case does not keep an old
            // debuff definition or toggling flag.
            pointerContextDefinition = null;
            deBuffDefinition = null;
            allowToggling = false;

            contentContainer.ShowContainer(true);

            useFieldOfInfluencePosition = fieldOfInfluenceService.IsMoveFieldOfInfluenceModeActive();

            if (data is UIView_PointerContextData pointerData)
            {
                entity = pointerData.entity;

                // Consume, storage and buff trigger components all use the query-count definition
                // with the component passed through. Resource slots use the closest-query
                // definition instead.
                if (pointerData.component is Components.ConsumeEntityComponent consumeEntityComponent)
                {
                    pointerContextDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_PointerContext_QueryCount>(definitionContainer,
                        new UIDef_PointerContextData_QueryCount()
                        {
                            entity = entity,
                            component = consumeEntityComponent
                        });
                }
                else if (pointerData.component is Components.StorageComponent storageComponent)
                {
                    pointerContextDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_PointerContext_QueryCount>(definitionContainer,
                        new UIDef_PointerContextData_QueryCount()
                        {
                            entity = entity,
                            component = storageComponent
                        });
                }
                else if (pointerData.component is Components.ResourceSlotRequirementComponent resourceSlotRequirementComponent)
                {
                    pointerContextDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_PointerContext_ClosestQuery>(definitionContainer,
                        new UIDef_PointerContextData_ClosestQuery()
                        {
                            entity = entity,
                            isResourceSlot = true
                        });
                }
                else if (pointerData.component is Components.BuffTriggerComponent buffTriggerComponent)
                {
                    pointerContextDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_PointerContext_QueryCount>(definitionContainer,
                        new UIDef_PointerContextData_QueryCount()
                        {
                            entity = entity,
                            component = buffTriggerComponent
                        });
                }
                else if (pointerData.component is Components.ZoneBuffComponent zoneBuffComponent)
                {
                    pointerContextDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_PointerContext_ZoneBuffs>(definitionContainer,
                        new UIDef_PointerContextData_ZoneBuffs()
                        {
                            entity = entity,
                            zoneBuffComponent = zoneBuffComponent
                        });
                }
                else if (pointerData.component is Components.DeBuffComponent deBuffComponent)
                {
                    // Debuffs also receive the field-of-influence component from the pointer data.
                    deBuffDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_PointerContext_DeBuff>(definitionContainer,
                        new UIDef_PointerContextData_DeBuff()
                        {
                            entity = entity,
                            deBuffComponent = deBuffComponent,
                            fieldOfInfluenceComponent = pointerData.fieldOfInfluenceComponent
                        });

                    // The container is hidden here. From then on TryToggleContent shows it only
                    // while a debuff or construction malus is active.
                    contentContainer.HideContainer(true);
                    // activeMalus is static on the debuff definition type, so every debuff
                    // instance shares it. This view owns the subscription, and the next
                    // UnsubscribeAll removes it.
                    UIDef_PointerContext_DeBuff.activeMalus.SubscribeTo(this, OnDebuffMalusChanged, true);

                    // It is also stored as the general definition so the construction malus
                    // subscription below covers debuffs as well.
                    pointerContextDefinition = deBuffDefinition;
                    allowToggling = true;
                }
                else
                {
                    pointerContextDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_PointerContext_Base>(definitionContainer,
                        new UIDef_PointerContextData_Base()
                        {
                            entity = entity
                        });
                    allowToggling = true;
                }
            }

            if (useFieldOfInfluencePosition)
            {
                // In move field-of-influence mode the panel follows the observable position from
                // the in-game UI service instead of the entity's transform.
                ingameUIService.GetFieldOfInfluencePositionObservable().SubscribeTo(this, UpdatePosition, true);
            }
            else
            {
                dataService.SubscribeToComponent<Components.TransformComponent>(this, entity, OnTransformChanged);
            }

            pointerContextDefinition.HasConstructionMalus.SubscribeTo(this, OnConstructionMalusChanged, true);
        }

        /// <summary>
        /// Passes the construction malus to the definition's building-time display, then rechecks
        /// whether the container should be visible.
        /// </summary>
        private void OnConstructionMalusChanged(bool hasMalus)
        {
            pointerContextDefinition.ToggleBuildingTime(hasMalus);
            TryToggleContent();
        }

        private void OnDebuffMalusChanged(bool hasMalus)
        {
            // This is null for every non-debuff definition, and in that case only the visibility
            // check runs.
            if (deBuffDefinition != null)
                deBuffDefinition.ToggleDebuffMalus(hasMalus);
            TryToggleContent();
        }

        private void TryToggleContent()
        {
            if (allowToggling == false)
                return;

            // The content is shown if either malus is active. With no construction malus but an
            // active debuff malus it is still shown; with neither it is hidden.
            if ((deBuffDefinition != null && UIDef_PointerContext_DeBuff.activeMalus.Value) ||
                pointerContextDefinition.HasConstructionMalus.Value)
                contentContainer.ShowContainer(false);
            else
                contentContainer.HideContainer(false);
        }

        /// <summary>
        /// Only the transform's position is used; the entity parameter shadows the field and is not
        /// read.
        /// </summary>
        private void OnTransformChanged(int entity, Components.TransformComponent transformComponent)
        {
            UpdatePosition(transformComponent._position);
        }
        #endregion
    }
}
