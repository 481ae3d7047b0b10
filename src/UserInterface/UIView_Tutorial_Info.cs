/*
 * Shows a tutorial info panel with a headline, a message and an optional image loaded from
 * streaming assets. Data arrives as UIVIEW_Tutorial_InfoData on open or by broadcast, and
 * OutputInfo first clears the previous state. When the data names an entity that can be found, the
 * panel follows that entity: a TransformComponent subscription updates currentWorldPosition and
 * Tick re-anchors the panel. Otherwise the panel is placed at a fixed viewport position, a blocker
 * is shown and in-game and camera input are switched off. CleanUp undoes all of this when the view
 * closes or new data replaces the old.
 */
namespace UserInterface
{
    using Assets;
    using Components;
    using Framework.Services;
    using Leopotam.EcsLite;
    using Service.EntityManager;
    using Service.Input;
    using Service.UITutorial;
    using Service.Zone;
    using Systems;
    using System.IO;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;
    using GentlyUI;
    using GentlyUI.UIElements;
    using Service.Data;

    public class UIView_Tutorial_Info : UIView_PauseGameTime, IUITickable
    {
        public override string ViewType => "INFO";

        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IUITutorialService uiTutorialService;
        [InjectService] private IZoneService zoneService;
        [InjectService] private IInputService inputService;

        [SerializeField] private RectTransform viewport;
        [SerializeField] private GameObject blocker;

        [Space]
        [SerializeField] private GMAnimatedContainer viewportContainerAnim;
        [SerializeField] private UITextComponent headline;
        [SerializeField] private UITextComponent message;
        [SerializeField] private GMToggle skipTutorialsToggle;
        [SerializeField] private RawImage image;
        [SerializeField] private UIButton closeButton;

        private const string TUTORIAL_IMAGES_FOLDER = "TutorialImages";
        private const string FILE_EXTENSION = ".jpg";

        /// <summary>
        /// While set, Tick keeps the panel attached to this entity's position.
        /// </summary>
        private int? currentEntity;
        private Vector3 currentWorldPosition;
        /// <summary>
        /// Inset applied from the edge the viewport pivot sits on.
        /// </summary>
        private const float OFFSET = 15f;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.viewportContainerAnim.Initialize();
            this.viewportContainerAnim.HideContainer(true);
            this.closeButton.SetClickCallback(this.CloseView);
        }

        private void CloseView()
        {
            // The skip choice is passed on only when the toggle is on. The view then closes only
            // if no further tutorial info is shown.
            if (this.skipTutorialsToggle.IsOn)
                this.uiTutorialService.ToggleSkipTutorials(true);

            if (this.uiTutorialService.TryShowNextTutorialInfo() == false)
                this.uiService.CloseView(CanvasType.Tutorial, this.ViewType);
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // Cleared on each open without firing toggle callbacks.
            this.skipTutorialsToggle.SetIsOnWithoutNotify(false);
            this.OnDataReceived(data);
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);
            this.OnDataReceived(data);
        }

        private void OnDataReceived(object data)
        {
            if (data is UIVIEW_Tutorial_InfoData infodata)
                this.OutputInfo(infodata);
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            this.CleanUp();
        }

        #region Output
        private void OutputInfo(UIVIEW_Tutorial_InfoData infoData)
        {
            // Cleans up first, so replacing shown info by broadcast frees the previous texture and
            // restores input before the new state is applied.
            this.CleanUp();

            this.headline.SetTextByLocaHash(infoData.headlineLocaHash);
            this.message.SetTextByLocaHash(infoData.messageLocaHash);

            // The image's parent panel is hidden when there is no identifier or no matching file.
            if (string.IsNullOrEmpty(infoData.identifier) == false && this.LoadTutorialImage(infoData.identifier, out var texture))
            {
                this.image.texture = texture;
                this.image.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                this.image.transform.parent.gameObject.SetActive(false);
            }

            // The pivot from the alignment also decides the inset direction in UpdatePosition.
            this.viewport.pivot = UIHelpers.GetPivot(infoData.alignment);

            if (infoData.entityType != EZ2EnumPool.TutorialEntityEnum.noEntity && this.FindEntity(infoData.entityType))
            {
                // The same handler is given for both callbacks, so currentWorldPosition tracks the
                // entity's TransformComponent.
                this.dataService.SubscribeToComponent<TransformComponent>(
                    this,
                    this.currentEntity.Value,
                    OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                    this.OnTransformUpdated,
                    this.OnTransformUpdated
                );
            }
            else
            {
                // The ingame and camera input maps stay off until CleanUp activates them again.
                this.blocker.SetActive(true);
                this.inputService.DeactivateIngameInputMap();
                this.inputService.DeactivateCameraInputMap();
                this.UpdatePosition(infoData.viewportPosition);
            }

            this.viewportContainerAnim.ShowContainer();
        }

        public void Tick(float unscaledDeltaTime)
        {
            if(this.currentEntity.HasValue)
                this.UpdatePosition(UIManager.UICamera.WorldToViewportPoint(this.currentWorldPosition));
        }

        private void CleanUp()
        {
            this.inputService.ActivateIngameInputMap();
            this.inputService.ActivateCameraInputMap();

            this.DestroyTexture();
            this.viewportContainerAnim.HideContainer(true);
            this.blocker.SetActive(false);
            this.currentEntity = null;
        }

        private void OnTransformUpdated(int entity, TransformComponent transformComponent) 
            => currentWorldPosition = transformComponent._position;

        /// <summary>
        /// Anchors the panel at the viewport point, then insets it by OFFSET from the edges its
        /// pivot sits on, e.g. a pivot of (0,1) gives an offset of (15,-15).
        /// </summary>
        private void UpdatePosition(Vector2 viewportPosition)
        {
            this.viewport.anchorMin = this.viewport.anchorMax = viewportPosition;
            this.GetOffset(this.viewport.pivot.x, out float x);
            this.GetOffset(this.viewport.pivot.y, out float y);
            this.viewport.anchoredPosition = new Vector2(x, y);
        }

        /// <summary>
        /// A pivot of 0 gives +OFFSET, 1 gives -OFFSET and any other value, such as 0.5, gives 0.
        /// </summary>
        private void GetOffset(float pivot, out float offset)
        {
            offset = 0;

            if (pivot == 0f) offset = OFFSET;
            else if (pivot == 1f) offset = -OFFSET;
        }

        #endregion

        #region Entity
        /// <summary>
        /// Clears currentEntity first so a failed lookup leaves it null. Each case takes the first
        /// entity its filter returns, and unknown types return false.
        /// </summary>
        private bool FindEntity(EZ2EnumPool.TutorialEntityEnum entityType)
        {
            this.currentEntity = null;

            switch (entityType)
            {
                case EZ2EnumPool.TutorialEntityEnum.userUnit:
                    // Player units are living units in the inter world that have a transform and a
                    // slot-based inventory.
                    EcsFilter<FilterTransformComponent> playerUnitFilter = this.entityManagerService.GetInterWorld()
                        .Filter<UnitComponent>()
                        .Inc<TransformComponent>()
                        .Inc<SlotBasedInventoryComponent>()
                        .TagsNotSet(TagsManager.DEAD)
                        .End<FilterTransformComponent>();

                    if (playerUnitFilter.GetEntitiesCount() > 0)
                    {
                        this.currentEntity = playerUnitFilter.GetRawEntities()[0];
                        return true;
                    }
                    return false;

                case EZ2EnumPool.TutorialEntityEnum.sawmill:
                    if (this.TryFindEntityWithTagByFilterFromAllPlayerZones(out int sawmill_entity, TagsManager.COMPONENT_SAWMILL))
                    {
                        this.currentEntity = sawmill_entity;
                        return true;
                    }
                    return false;

                case EZ2EnumPool.TutorialEntityEnum.house:
                    if (this.TryFindEntityWithTagByFilterFromAllPlayerZones(out int house_entity, TagsManager.COMPONENT_CITIZEN_HOUSE))
                    {
                        this.currentEntity = house_entity;
                        return true;
                    }
                    return false;

                case EZ2EnumPool.TutorialEntityEnum.enemyUnit:
                    // Enemy units are living bandit-tagged units with a transform.
                    EcsFilter<FilterTransformComponent> enemyUnitFilter = this.entityManagerService.GetInterWorld()
                        .Filter<UnitComponent>()
                        .Inc<TransformComponent>()
                        .TagsSet(TagsManager.UNIT_TYPE_BANDIT)
                        .TagsNotSet(TagsManager.DEAD)
                        .End<FilterTransformComponent>();

                    if (enemyUnitFilter.GetEntitiesCount() > 0)
                    {
                        this.currentEntity = enemyUnitFilter.GetRawEntities()[0];
                        return true;
                    }
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Searches only the first player zone's world for a living building carrying the given
        /// tags. entity is 0 whenever false is returned.
        /// </summary>
        private bool TryFindEntityWithTagByFilterFromAllPlayerZones(out int entity, ulong tagsSet)
        {
            var playerZones = this.zoneService.GetAllPlayerZones().Value;

            if (playerZones.Count > 0)
            {
                var playerWorldID = playerZones[0];

                EcsFilter<FilterTransformComponent> filter = this.entityManagerService.GetZoneWorld(playerWorldID)
                    .Filter<BuildingCategoryComponent>()
                    .Inc<TransformComponent>()
                    .TagsSet(tagsSet)
                    .TagsNotSet(TagsManager.DEAD)
                    .End<FilterTransformComponent>();
            
                if (filter.GetEntitiesCount() > 0)
                {
                    entity = filter.GetRawEntities()[0];
                    return true;
                }
            }

            entity = 0;
            return false;
        }
        #endregion

        #region image
        private bool LoadTutorialImage(string fileName, out Texture2D image)
        {
            // Builds the path <streamingAssets>/TutorialImages/<fileName>.jpg.
            string filePath = Path.Combine(Application.streamingAssetsPath, TUTORIAL_IMAGES_FOLDER, fileName + FILE_EXTENSION);
            if (File.Exists(filePath))
            {
                byte[] bytes = File.ReadAllBytes(filePath);
                // The 2x2 size is replaced by LoadImage, which resizes the texture to the decoded
                // image. The method returns true whenever the file exists.
                image = new Texture2D(2, 2, TextureFormat.RGB24, false);
                image.LoadImage(bytes);
                return true;
            }
            image = null;
            return false;
        }

        private void DestroyTexture()
        {
            // Textures created at runtime are not released with the reference, so the loaded one
            // is destroyed explicitly before the field is cleared.
            if (this.image.texture != null)
            {
                Destroy(this.image.texture);
                this.image.texture = null;
            }
        }
        #endregion
    }
}
