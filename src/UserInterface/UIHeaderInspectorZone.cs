/*
 * Header for the entity and zone inspector. It shows an entity's name, the zone's name, colors and
 * icon, a camera-focus button, and previous/next buttons that step through buildings of the same
 * definition in the zone. SetupUI stores the entity, zone and ECS world and sets the title. For a
 * zone, it also subscribes to the zone's metadata and to its per-type building lists; these
 * subscriptions are dropped at the next SetupUI and on pooled reset. For settlers and units, the
 * title becomes an input field backed by a CustomNameComponent on the entity. CreatePooledUICache
 * must run before ResetPooledUI.
 */
using System.Linq;
using System.Collections.Generic;
using Components;
using Framework;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Data;
using Service.GameplayCamera;
using Service.Zone;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface {
    public class UIHeaderInspectorZone: UIHeader, IPooledUIResetter {
        [Framework.Services.InjectService]
        protected IGameplayCameraService         gameplayCameraService;
        [Framework.Services.InjectService]
        protected Service.Zone.IZoneService      zoneService;
        [Framework.Services.InjectService]
        protected Service.Asset.IAssetService    assetService;
        [Framework.Services.InjectService]
        protected Service.EntityManager.IEntityManagerService entityManagerService;
        [Framework.Services.InjectService]
        protected Service.UI.IUIService uiService;
        [Framework.Services.InjectService]
        protected Service.ZoneQuery.IZoneQueryService zoneQueryService;
        [Framework.Services.InjectService]
        protected Service.Data.IDataService dataService;
        [Framework.Services.InjectService]
new protected Service.SelectEntity.ISelectEntityService             selectEntityService;
        [Framework.Services.InjectService]
        protected Service.Localization.ILocalizationService       localizationService;

        [SerializeField]
        private UICharacterVisual avatarOutput;
        [SerializeField]
        private GameObject        avatarOutputBackground;
        [SerializeField]
        private UITextComponent   subTitleOutput;
        [SerializeField]
        private UIButton          focusButton;

        [Space]
        [SerializeField]
        private GMInputField nameInputField;

        [SerializeField]
        [Space]
        private GMImageComponent zoneIconOutput;
        [SerializeField]
        private GMImageComponent backgroundColorOutput;

        [Space]
        [SerializeField]
        private UIButton        selectPrevious;
        [SerializeField]
        private UIButton        selectNext;
        private System.Action onClose;
        
        /// <summary>
        /// Zero means no entity: the focus button is hidden and no world is taken from it.
        /// </summary>
        protected int                entity;
        protected int                zoneID;
        /// <summary>
        /// World of the entity, or of the zone when the entity gives none. SetTitle,
        /// ChangeCustomName and subclasses read it.
        /// </summary>
        protected EcsWorld world;
        
        
        private IUnsubscribable      zoneMetaSubscription;
        private IUnsubscribable      buildingCountSubscription;
        
        /// <summary>
        /// Filled by SetupUI only for buildings. SwitchBuilding and OnBuildingAmountsChanged use
        /// its definition ID to find buildings of the same type.
        /// </summary>
        private Components.EntityDefinitionComponent entityDefComp;
        /// <summary>
        /// Last shown or accepted name, put back into the field when an empty name is submitted.
        /// </summary>
        private string lastName;

        private UnityEngine.Color defaultSubTitleColor;

        public override void Initialize() {
            base.Initialize();
            SetAvatar(0);

            focusButton.OnClick.AddListener(FocusEntity);
            focusButton.SetTooltipData(new TooltipData(focusButton.transform as RectTransform, 
                                                       typeof(UIDef_ShortTooltip),
                                                       new UIDef_ShortTooltipData() {locaHash = 1831111671}));

            selectPrevious.SetClickCallback(() => { SwitchBuilding(-1); });
            selectNext.SetClickCallback(() => { SwitchBuilding(1); });
            
            // Custom names are capped at 24 characters, and submitting the field writes the name
            // onto the entity.
            nameInputField.SetCharacterLimit(24);
            nameInputField.onSubmit.AddListener(ChangeCustomName);
        }

        private void SwitchBuilding(int direction) {
            // Reads the current building lists without subscribing. For example, with three
            // buildings of this definition and the entity at index 2, direction 1 passes index 3
            // and count 3 to Modulo, and the building at the resulting index is selected.
            if (zoneQueryService.GetBuildingsPerTypes(zoneID).Value.TryGetValue(entityDefComp.entityDefinitionID, out List<int> buildings)) {
                int currentIndex = buildings.IndexOf(entity);
                currentIndex = UIHelpers.Modulo(currentIndex + direction, buildings.Count);
                
                selectEntityService.SelectEntity(buildings[currentIndex]);
            }
        }

        
        public virtual void SetupUI(int zoneID, int entity, string title, string subTitle, System.Action onClose = null) {
            // Drops the last zone subscriptions before anything else, so a reused header does not
            // keep reacting to the previous zone.
            RemoveZoneSubscription();
            
            this.entity = entity;
            this.zoneID = zoneID;
            this.onClose = onClose;
            
            if(entity != 0) {
                focusButton.ToggleUI(true);
                world = EcsWorld.GetPackedWorld(entity);
            }
            else {
                focusButton.ToggleUI(false);
                world = null;
            }

            
            // SetTitle reads entity and world, so both must be set first. The zone-world fallback
            // below runs after it, so with entity 0 the title is shown as plain text.
            SetTitle(title);

            // A zone ID of -1 or lower means no zone: the subTitle argument is shown and building
            // switching is hidden. With a zone, the subtitle comes from the zone metadata instead,
            // and subTitle is not used.
            if(zoneID > -1) {
                zoneMetaSubscription = zoneService.GetZoneMetaData(zoneID).SubscribeTo(this, OnZoneMetaChanged);

                if(world is null)
                    world = entityManagerService.GetZoneWorld(zoneID);
                
                // Switching needs both a building entity and its definition component. The buttons
                // are shown only then, and whether they can be clicked follows the building count.
                var validForNeighborScan = EcsEntityType.IsBuilding(world,entity) && MWAGlobal.HasEntityDefinitionComponent(entity, out entityDefComp);

                selectNext.ToggleUI(validForNeighborScan);
                selectPrevious.ToggleUI(validForNeighborScan);
                
                if(validForNeighborScan)
                    buildingCountSubscription = zoneQueryService.GetBuildingsPerTypes(zoneID).SubscribeTo(this, OnBuildingAmountsChanged);
            }
            else {
                SetSubTitle(subTitle);
                
                selectNext.ToggleUI(false);
                selectPrevious.ToggleUI(false);
            }
        }

        private void OnBuildingAmountsChanged(Dictionary<int, List<int>> _buildings) {
            bool canSwitch = false;
            if(_buildings.TryGetValue(entityDefComp.entityDefinitionID, out var buildings))
                canSwitch = buildings.Count > 1;


            selectNext.SetInteractable(canSwitch);
            selectPrevious.SetInteractable(canSwitch);
        }

        private void OnZoneMetaChanged(bool changed) {
            
            // The bool is not used. The metadata is read again from the service to refresh the
            // name, colors and icon.
            var zoneMetaData = zoneService.GetZoneMetaData(zoneID);
            subTitleOutput.SetText(zoneMetaData.ZoneName);
            
            var c = zoneMetaData.Color;
            subTitleOutput.color = c;
            
            SetBackgroundColor(zoneMetaData.SecondaryColor);

            // The zone icon is tinted with the zone color at alpha 0.05. The background uses the
            // secondary color at the 0.3 alpha that SetBackgroundColor applies.
            c.a = .05f;

            SetZoneIcon(assetService.GetZoneIcon(zoneMetaData.IconID), c);
        }

        public override void SetTitle(string title) {
            bool isSettler = false;
            bool isUnit = false;
            if (world != null)
            {
                isSettler = EcsEntityType.IsSettler(world, entity);
                isUnit = EcsEntityType.IsUnit(world, entity);
            }
            if (isSettler || isUnit)
            {
                nameInputField.ToggleUI(true);
                titleOutput.gameObject.SetActive(false);
                
                // add custom name
                if (world is EZEcsWorld ezecsWorld)
                {
                    if (ezecsWorld.HasCustomNameComponent(entity, out Components.CustomNameComponent namesComp)) // if has custom name -> assign presented name
                    {
                        title = namesComp.customName;
                    } 
                    else if (isSettler) // neither has not is custom name (units have no customName) -> create new one
                    {
                        var characterComponent = ezecsWorld.GetCharacterComponent(entity);
                        var character = assetService.GetCharacter(characterComponent.CharacterId);
                        
                        ref CustomNameComponent newNamesComp = ref ezecsWorld.AddCustomNameComponent(entity);
                        newNamesComp.customName = localizationService.GetRandomSettlerName(character.gender);
                        title = newNamesComp.customName;
                    }
                }
                else if (world is EZInterWorld interWorld && interWorld.HasCustomNameComponent(entity, out Components.CustomNameComponent namesComp))
                {
                    title = namesComp.customName;
                }

                nameInputField.SetTextWithoutNotify(title);
            }
            else
            {
                nameInputField.ToggleUI(false);
                titleOutput.gameObject.SetActive(true);
                base.SetTitle(title);
            }

            lastName = title;
        }


        private void ChangeCustomName(string newName) {
            // An empty or null submission restores the previous name in the field and writes
            // nothing to the entity.
            if (string.IsNullOrEmpty(newName))
            {
                nameInputField.SetTextWithoutNotify(lastName);
                return;
            }

            if (world is EZEcsWorld ezecsWorld)
            {
                // GetOrAdd covers entities that never had a custom name, such as units.
                ref CustomNameComponent component = ref ezecsWorld.GetOrAddCustomNameComponent(entity);
                component.customName = newName;
            }
            else if (world is EZInterWorld interWorld)
            {
                ref CustomNameComponent component = ref interWorld.GetOrAddCustomNameComponent(entity);
                component.customName = newName;
            }
            lastName = newName;
        }

        public void SetZoneIcon(Sprite zoneIcon, UnityEngine.Color zoneColor) {
            zoneIconOutput.sprite = zoneIcon;
            zoneIconOutput.color  = zoneColor;
        }

        public void SetAvatar(int characterID) {
            if(avatarOutput != null) {
                if(characterID == 0)
                    avatarOutput.ToggleUI(false);
                else {
                    avatarOutput.SetCharacter(characterID);
                    avatarOutput.ToggleUI(true);
                }
                
            }

            if(avatarOutputBackground != null) {
                avatarOutputBackground.gameObject.SetActive(characterID != 0);
            }
        }
        
        /// <summary>
        /// Closes the inspector through the UI service rather than escaping the view, then runs the
        /// onClose action given to SetupUI.
        /// </summary>
        protected override void EscapeView() {
            if(view == null)
                return;

            Service.UI.IUIService.instance.CloseInspector();
            onClose?.Invoke();
        }

        private void FocusEntity() {
            if(entity != 0) {
                gameplayCameraService.FocusEntityWithCamera(entity);
            }
        }

        public void SetSubTitle(string zoneName) {
            subTitleOutput.SetText(zoneName);
        }

        public void SetBackgroundColor(UnityEngine.Color color) {
            // The alpha is always forced to 0.3, so Color.clear, for example, becomes (0, 0, 0,
            // 0.3).
            color.a            = .3f;
            backgroundColorOutput.color = color;
        }

        private void RemoveZoneSubscription() {
            dataService.UnsubscribeAndSetNull(ref zoneMetaSubscription);
            dataService.UnsubscribeAndSetNull(ref buildingCountSubscription);
        }

        public void CreatePooledUICache() {
            // Captures the prefab's subtitle color. ResetPooledUI restores it, so this must run
            // first.
            defaultSubTitleColor = subTitleOutput.color;
        }

        public virtual void ResetPooledUI() {
            // Undoes the zone colors and icons set by OnZoneMetaChanged and SetupUI. It also
            // releases both subscriptions, so a pooled header stops following its last zone.
            subTitleOutput.color = defaultSubTitleColor;
            SetBackgroundColor(UnityEngine.Color.clear);
            SetZoneIcon(null, UnityEngine.Color.clear);
            SetIcon(null, UnityEngine.Color.clear);
            SetAvatar(0);
            RemoveZoneSubscription();
        }
    }
}
