/*
 * Displays one resource, entity, query type or recipe output as a button with an icon, amount
 * label, capacity bar, trend arrows, buff indicator and a highlight that flashes when the amount
 * drops. Each Setup overload stores the amount and display flags. It reloads the icon, background
 * tint and tooltip only when the identity changes, then pushes the amount through
 * SetResourceAmount, which in turn drives SetCapacity and the warning state. Initialize must run
 * before Setup, because Setup falls back to the width captured there. The highlight tween advances
 * only from Tick.
 */
using Components;
using Data;
using Framework;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Audio;
using Service.IngameUI;
using Service.UI;
using Service.UIData;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public partial class UIResourceOutput : UIButton, ITooltip, ITooltipShort
    {
        [InjectService] protected IAssetService assetService;
        [InjectService] protected IIngameUIService ingameUIService;
        [InjectService] protected IUIDataService uiDataService;
        [InjectService] protected IAudioService audioService;

        /// <summary>
        /// HideTrend is -1 so the three visible trends keep the values 0 to 2. SetTrend leaves the
        /// container active for it, and Setup then hides the container.
        /// </summary>
        public enum TrendType
        {
            HideTrend = -1,
            Down,
            Steady,
            Up
        }

        /// <summary>
        /// Declaration order matters: Setup uses the plain resource sprite for every value below
        /// Entity (Default, ZoneInventory) and the QueryType icon lookup for every value above it.
        /// </summary>
        public enum ResourceDataType
        {
            Default,
            ZoneInventory,
            Entity,
            QueryType,
            ProductionRecipe
        }

        [SerializeField] private GMImageComponent uptrendIcon, downtrendIcon;
        [SerializeField] private GameObject trendContainer;

        [Space]
        [SerializeField] private GMSlicedFilledImage capacityOutput;
        [SerializeField] private GameObject capacityContainer;

        [Space]
        [SerializeField] private GMVisualElement highlight;
        
        [Space]
        [SerializeField] private GMImageComponent buffIndicator;

        [SerializeField] private GMImageComponent mainBackground;

        /// <summary>
        /// When false, neither SetResourceAmount nor SetCapacity changes the warning state.
        /// </summary>
        [SerializeField] private bool toggleWarningOnOutput = true;

        /// <summary>
        /// A negative value means no capacity bar, because Setup sets showCapacity from maxCapacity
        /// &gt;= 0. Zero shows the bar without a real ratio.
        /// </summary>
        private int maxCapacity;
        /// <summary>
        /// Captured from LayoutElement.minWidth in Initialize and restored by Setup whenever no
        /// positive width is passed; it stays 0 without a LayoutElement.
        /// </summary>
        private float defaultWidth;

        private bool showAmount = true;
        private bool showCapacity = true;
        private bool highlightOnDecrease;

        protected virtual bool ShortenNumbers => true;

        /// <summary>
        /// Starts with ID -1, so the first Setup with any real ID counts as a change and loads the
        /// icon, tint and tooltip.
        /// </summary>
        protected Data.ResourceAmount resourceAmount = new Data.ResourceAmount(-1, 0);

        private ResourceDataType resourceDataType = ResourceDataType.ZoneInventory;

        private LayoutElement layoutElement;

        private UIResourceDrag dragComponent;

        /// <summary>
        /// Services are injected only when a Core instance exists; otherwise the injected fields
        /// stay null.
        /// </summary>
        public UIResourceOutput()
        {
            if (Core.GetInstance() != null)
            {
                Core.GetInstance().InjectServicesFor(this, true);
            }

            if (highlight != null)
            {
                highlight.Initialize(this);
                highlight.SetState(GMVisualElement.VisualState.Disabled, true);
            }
        }

        public Data.ResourceAmount ResourceAmount => resourceAmount;

        public int ResourceID => resourceAmount.ResourceID;
        public int MaxCapacity => maxCapacity;
        public ResourceDataType DataType => resourceDataType;

        public override void Initialize()
        {
            base.Initialize();

            layoutElement = gameObject.GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                defaultWidth = layoutElement.minWidth;
            }
        }

        /// <summary>
        /// The decrease check reads the stored amount before it is overwritten, so
        /// highlightOnDecrease reacts only to drops from the previous value. With the capacity bar
        /// on, the warning comes from SetCapacity; with it off, the warning turns on for zero or
        /// negative amounts.
        /// </summary>
        public void SetResourceAmount(int amount)
        {
            if (highlightOnDecrease && amount < resourceAmount.Amount)
            {
                DoHighlight();
            }

            resourceAmount.Clear(ResourceID);
            resourceAmount.IncreaseAmount(amount);

            if (showAmount)
            {
                SetLabel(ingameUIService.FormatNumberToString(amount, false, ShortenNumbers));
            }

            if (showCapacity)
            {
                // A maxCapacity of 0 or less is passed on as SetCapacity(0), as Setup does.
                SetCapacity(maxCapacity > 0 ? (float)amount / (float)maxCapacity : 0.0f);
            }
            else if (toggleWarningOnOutput)
            {
                ToggleWarning(amount <= 0);
            }

            if (dragComponent != null)
            {
                // With a drag component that asks to hide when empty, an amount of 0 or less hides
                // the whole element, and any positive amount shows it again.
                ToggleUI(!dragComponent.hideIfEmpty || amount > 0);
            }
        }

        /// <summary>
        /// Assumes downtrendIcon and trendContainer are assigned whenever uptrendIcon is. The
        /// container is hidden only for Steady here, so Setup applies its own HideTrend rule
        /// afterwards.
        /// </summary>
        public void SetTrend(TrendType trend)
        {
            if (uptrendIcon == null)
            {
                Debug.LogWarning("Trying to set trend for " + name + " but uptrendIcon is null. Returning here.");
                return;
            }
            
            uptrendIcon.gameObject.SetActive(trend == TrendType.Up);
            downtrendIcon.gameObject.SetActive(trend == TrendType.Down);

            trendContainer.SetActive(trend != TrendType.Steady);
        }

        public const float RPM_TRESHOLD = 0.1f;

        /// <summary>
        /// Bounds are inclusive: 0.25 gives Up, -0.1 gives Down, and 0.05 gives Steady.
        /// </summary>
        public void SetTrendByRPM(float rpm)
        {
            if (rpm >= RPM_TRESHOLD)
            {
                SetTrend(TrendType.Up);
            }else if (rpm <= -RPM_TRESHOLD)
            {
                SetTrend(TrendType.Down);
            }
            else
            {
                SetTrend(TrendType.Steady);
            }
        }

        /// <summary>
        /// A ratio of 0 with a positive stored amount is drawn as a full bar, so a zero capacity
        /// never reads as empty while stock exists. Example: with maxCapacity 0 and amount 5, the
        /// call SetCapacity(0) is drawn as 1 with no warning. With amount 0 it stays 0 and raises
        /// the warning.
        /// </summary>
        public void SetCapacity(float normalizedCapacity)
        {
            if (resourceAmount.Amount > 0 && normalizedCapacity == 0)
            {
                normalizedCapacity = 1;
            }
            
            if (capacityOutput != null)
            {
                capacityOutput.fillAmount = normalizedCapacity;
            }

            if (showCapacity && toggleWarningOnOutput)
            {
                ToggleWarning(normalizedCapacity == 0);
            }
        }

        /// <summary>
        /// resourceChanged is true when the ID or data type differs from the last call, or when
        /// forceUpdate is set; only then are the icon and background reloaded. Amount, label,
        /// capacity, trend, width and highlight state are refreshed on every call. The default
        /// maxCapacity of -1 hides the capacity bar.
        /// </summary>
        public void Setup(Data.ResourceAmount resourceAmount, bool showAmount, int maxCapacity = -1, TrendType trend = TrendType.HideTrend, float width = 0.0f, ResourceDataType resourceDataType = ResourceDataType.Default, bool highlightOnDecrease = false, bool forceUpdate = false)
        {
            bool resourceChanged = this.resourceAmount.ResourceID != resourceAmount.ResourceID || this.resourceDataType != resourceDataType;
            resourceChanged |= forceUpdate;

            this.resourceAmount = resourceAmount;
            this.showAmount = showAmount;
            this.maxCapacity = maxCapacity;
            this.resourceDataType = resourceDataType;
            this.highlightOnDecrease = highlightOnDecrease;
            showCapacity = maxCapacity >= 0;

            Enable();

            if (resourceChanged)
            {
                if (HasIconOutput())
                {
                    if (resourceDataType < ResourceDataType.Entity)
                    {
                        SetIcon(assetService.GetSprite(resourceAmount.ResourceID));
                    }
                    else if (resourceDataType == ResourceDataType.Entity)
                    {
                        // Entities prefer the icon built from their EntityInfoComponent and fall
                        // back to the sprite for the ID.
                        if (assetService.GetEntityDefinition(resourceAmount.ResourceID).GetComponent(out Components.EntityInfoComponent eiComp))
                        {
                            SetIcon(uiDataService.GetIconByEntityInfoComponent(resourceAmount.ResourceID, eiComp));
                        }
                        else
                        {
                            SetIcon(assetService.GetSprite(resourceAmount.ResourceID));
                        }
                    }
                    else
                    {
                        // Both QueryType and ProductionRecipe reach this branch, and both treat
                        // the ID as a QueryType value.
                        EnumUIData uiData = uiDataService.GetUIDataForEnum<QueryType>(resourceAmount.ResourceID);
                        SetIcon(assetService.GetSprite(uiData.iconHash));
                    }
                }

                SetBackgroundByCategory();
            }

            // The tooltip data is built once here. The HUD zone captured for a resource tooltip is
            // therefore kept until the identity changes or forceUpdate is passed.
            if (resourceChanged || GetTooltipData() == null)
            {
                if (resourceDataType == ResourceDataType.Entity)
                {
                    SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_EntityTooltip),
                        new UIDef_EntityTooltipData
                            {
                                id = ResourceID,
                            })
                    );
                }
                else
                {
                    SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_ResourceTooltip),
                        new UIDef_ResourceTooltipData
                        {
                            resourceID = ResourceID,
                            resourceDataType = resourceDataType,
                            zoneWorldIndex = ingameUIService.GetCurrentZoneForHUD().Value,
                            showRightClickInfo = false
                        })
                    );

                }
            }

            if (showAmount)
            {
                ToggleLabelOutput(true);
                // Setup has already stored this same amount, so this call never triggers the
                // decrease highlight.
                SetResourceAmount(resourceAmount.Amount);
            }
            else
            {
                ToggleLabelOutput(false);
            }

            if (showCapacity)
            {
                ToggleCapacity(true);
                // Repeats the ratio so it is also set when showAmount is false. Example: amount 30
                // with maxCapacity 120 gives 0.25, while maxCapacity 0 passes 0, which SetCapacity
                // draws full if the amount is positive.
                if (maxCapacity > 0)
                {
                    SetCapacity((float)resourceAmount.Amount / (float)maxCapacity);
                }
                else
                {
                    SetCapacity(0.0f);
                }
            }
            else
            {
                ToggleCapacity(false);
            }

            if (trendContainer != null)
            {
                SetTrend(trend);
                // Overrides the container state set by SetTrend: only HideTrend hides it, so
                // Steady keeps a visible container with both icons off.
                trendContainer.SetActive(trend != TrendType.HideTrend);
            }

            if (width > 0)
            {
                SetWidth(width);
            }
            else
            {
                SetWidth(defaultWidth);
            }

            if (highlight != null)
            {
                highlight.SetState(GMVisualElement.VisualState.Disabled, true);
            }
            
            UpdateLockState();
        }

        /// <summary>
        /// Shows a recipe's output. Only a change of output ID or forceUpdate counts as changed;
        /// the data type does not. The icon is the recipe's technology sprite when technologyID is
        /// non-zero. The tooltip describes the whole recipe, the trend icons are turned off, and
        /// the capacity container is hidden after the amount is set.
        /// </summary>
        public void Setup(Components.ConvertResourceRecipe convertResourceRecipe, Data.ResourceAmount output, float width = 0.0f, bool forceUpdate = false)
        {
            bool resourceChanged = this.ResourceID != output.ResourceID;
            resourceChanged |= forceUpdate;

            this.resourceAmount = output;
            this.resourceDataType = ResourceDataType.ProductionRecipe;
            this.showAmount = true;
            // -1 keeps showCapacity unchanged from the previous Setup, so SetResourceAmount may
            // still set a capacity, which is 0 for this -1.
            this.maxCapacity = -1;
            this.highlightOnDecrease = false;
            

            if (resourceChanged)
            {
                if (HasIconOutput())
                {
                    if (convertResourceRecipe.technologyID != 0)
                    {
                        SetIcon(assetService.GetSprite(convertResourceRecipe.technologyID));
                    }
                    else
                    {
                        SetIcon(assetService.GetSprite(output.ResourceID));
                    }
                }
                SetBackgroundByCategory();
            }

            if (resourceChanged || GetTooltipData() == null)
            {
                SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_RecipeTooltip),
                    new UIDef_RecipeTooltipData
                    {
                        recipe = convertResourceRecipe
                    })
                );
            }

            if (trendContainer != null)
            {
                SetTrend(TrendType.HideTrend);
            }

            ToggleLabelOutput(true);
            SetResourceAmount(output.Amount);
            ToggleCapacity(false);


            if (width > 0)
            {
                SetWidth(width);
            }
            else
            {
                SetWidth(defaultWidth);
            }

            if (highlight != null)
            {
                highlight.SetState(GMVisualElement.VisualState.Disabled, true);
            }
        }

        public void UpdateLockState()
        {
        }

        /// <summary>
        /// Writes the minimum and preferred width together, so the layout gets the same width for
        /// both.
        /// </summary>
        private void SetWidth(float width)
        {
            if (layoutElement != null)
            {
                layoutElement.minWidth = layoutElement.preferredWidth = width;
            }
        }

        public void ToggleCapacity(bool show)
        {
            if (capacityContainer != null)
            {
                capacityContainer.SetActive(show);
            }
        }

        /// <summary>
        /// The indicator stays visible after this until ToggleBuffIndicatorOutput(false) or
        /// ResetPooledUI hides it again.
        /// </summary>
        public void SetBuffIndicatorState(bool buffActive)
        {
            if (buffIndicator == null)
            {
                return;
            }
            
            ToggleBuffIndicatorOutput(true);

            if (buffActive)
            {
                buffIndicator.color = UIManager.UISettings.GetColor("positive");
            }
            else
            {
                buffIndicator.color = UIManager.UISettings.GetColor("icon-disabled");
            }
        }

        /// <summary>
        /// Toggles the indicator's parent object, so everything under that parent shows or hides
        /// with it.
        /// </summary>
        public void ToggleBuffIndicatorOutput(bool show)
        {
            if (buffIndicator == null)
            {
                return;
            }
            
            buffIndicator.transform.parent.gameObject.SetActive(show);
        }

        public UIResourceDrag DragComponent => dragComponent;

        /// <summary>
        /// Destroys the drag component and clears the right-click hint flag when the current
        /// tooltip carries resource data; other tooltip data is left unchanged.
        /// </summary>
        public void DenyDrag()
        {
            if (dragComponent != null)
            {
                Destroy(dragComponent);
                dragComponent = null;
            }

            TooltipData td = GetTooltipData();
            if (td != null)
            {
                if (td.Data is UIDef_ResourceTooltipData resourceTTData)
                {
                    resourceTTData.showRightClickInfo = false;
                }
            }
        }

        /// <summary>
        /// Entities read the name hash from their EntityInfoComponent and query types from the enum
        /// UI data. All other types, including ProductionRecipe, read it from the resource looked
        /// up by ID.
        /// </summary>
        public int GetLocaHash()
        {
            int nameLocaHash = 0;
            if (DataType == ResourceDataType.Entity)
            {
                assetService.GetEntityDefinition(ResourceID).GetComponent(out Components.EntityInfoComponent eiComp);
                nameLocaHash = eiComp.nameLocaHash;
            }else if (DataType == ResourceDataType.QueryType)
            {
                nameLocaHash = uiDataService.GetUIDataForEnum<QueryType>(ResourceID).nameLocaHash;
            }
            else
            {
                nameLocaHash = assetService.GetResourceByRandomID(ResourceID).ui.nameLocaHash;
            }

            return nameLocaHash;
        }

        /// <summary>
        /// Restarts the flash by switching it off and on, unless a transition is already running,
        /// so repeated drops during one flash do not restart it.
        /// </summary>
        private void DoHighlight()
        {
            if (highlight == null || highlight.TransitionRunning)
            {
                return;
            }
            ToggleHighlight(false);
            ToggleHighlight(true);
        }
        
        public void ToggleHighlight(bool activate)
        {
            if (activate)
            {
                highlight.SetState(GMVisualElement.VisualState.Highlighted, false);
            }
            else
            {
                highlight.SetState(GMVisualElement.VisualState.Disabled, false);
            }
        }

        /// <summary>
        /// Highlight tweens advance only through this call, and only while the element reports
        /// UpdateTweens.
        /// </summary>
        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            if (highlight == null)
            {
                return;
            }
            if (highlight.UpdateTweens)
            {
                highlight.DoTweenUpdate();
            }
        }

        /// <summary>
        /// Alpha 0.6 is applied only when mainBackground is assigned, and the returned color
        /// carries that alpha for subclasses to build on.
        /// </summary>
        protected virtual Color SetBackgroundByCategory()
        {
            Color color = GetColorForCategory();
            if (mainBackground != null)
            {
                color.a = 0.6f;
                mainBackground.color = color;
            }

            return color;
        }

        /// <summary>
        /// Only resource-based types whose category is resourceItem get the item color; query
        /// types, entities and other categories get black.
        /// </summary>
        private Color GetColorForCategory()
        {
            if (resourceDataType != ResourceDataType.QueryType
                && resourceDataType != ResourceDataType.Entity
                && assetService.GetResourceByRandomID(ResourceID).categoryID == Data._ResCategoryID.resourceItem
                )
            {
                return UIManager.UISettings.GetColor("item");
            }
            else
            {
                return Color.black;
            }
        }

        /// <summary>
        /// Clears the drag click callback and hides the buff indicator, so the next use starts
        /// without them.
        /// </summary>
        public override void ResetPooledUI()
        {
            base.ResetPooledUI();

            if (dragComponent != null)
            {
                dragComponent.SetCustomClickCallback(null);
            }
            
            ToggleBuffIndicatorOutput(false);
        }
    }
}
