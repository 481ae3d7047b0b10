/*
 * Shows the first entry of the technology service's current research list with its icon, name,
 * tooltip, a live progress bar and a cancel button. ToggleUI first releases this component's data
 * subscriptions; when activating, it runs Setup before showing the animated container, and without
 * a container it falls back to the base toggle. Setup subscribes to the research timer and turns
 * it into a 0 to 1 fill. Name, description and icon come from the building's entity info for
 * building technologies, or from the technology's own UI data for everything else.
 */
using Data.Technology;
using GentlyUI.UIElements;

namespace UserInterface
{
    public class UICurrentResearchOutput : UIBaseEZ2
    {
        [Framework.Services.InjectService] private Service.Technology.ITechnologyService technologyService;
        [Framework.Services.InjectService] private Service.Asset.IAssetService assetService;
        [Framework.Services.InjectService] private Service.Localization.ILocalizationService localizationService;
        [Framework.Services.InjectService] private Service.UIData.IUIDataService uiDataService;
        [Framework.Services.InjectService] private Service.Data.IDataService dataService;

        [UnityEngine.SerializeField] private GMAnimatedContainer animatedContainer;

        [UnityEngine.SerializeField] private UIValueOutput researchInfo;
        [UnityEngine.SerializeField] private UIProgressBar researchProgress;
        [UnityEngine.SerializeField] private UIButton cancelResearch;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            cancelResearch.SetClickCallback(() =>
            {
                // The research list is read when the button is clicked, not at setup, so the
                // cancel applies to whatever is first at that moment; an empty list does nothing.
                var currentResearch = technologyService.GetCurrentResearchObservable().Value;
                if (currentResearch.Count > 0)
                {
                    Service.Technology.ServiceData.Research research = currentResearch[0];

                    technologyService.TryToCancelResearch(research.technology);
                }
            });
            cancelResearch.SetTooltipData(new TooltipData(cancelResearch.transform as UnityEngine.RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData(){ locaHash = -2059050219 }));
        }

        public virtual void ToggleUI(bool activate, bool immediately)
        {
            // Runs before Setup and on hide as well, so any subscription this component holds is
            // released before a new timer subscription is made.
            dataService.UnsubscribeAll(this);

            if (animatedContainer != null)
            {
                // Initialize is called on every toggle, before the container is shown or hidden.
                animatedContainer.Initialize();
                if (activate)
                {
                    // Setup indexes entry 0 of the current research list, so activating requires
                    // at least one research in progress.
                    Setup();
                    animatedContainer.ShowContainer(immediately);
                }
                else
                {
                    animatedContainer.HideContainer(immediately);
                }
            }
            else
            {
                // Without an animated container the immediately flag is ignored and Setup is not
                // run, so the contents are not refreshed.
                base.ToggleUI(activate);
            }
        }

        private void Setup()
        {
            Service.Technology.ServiceData.Research research = technologyService.GetCurrentResearchObservable().Value[0];
            TechnologyBase technology = assetService.GetTechnology(research.technology);
            // Progress is the timer value divided by researchTime; for example a timer of 30 with
            // a research time of 120 gives a fill of 0.25.
            research.timer.SubscribeTo(this, (_newTimer) => researchProgress.SetProgress(_newTimer / technology.researchTime));

            // The cast yields null for technologies that are not building technologies, which
            // selects the else branch below.
            TechnologyBuilding buildingTech = technology as Data.Technology.TechnologyBuilding;

            int nameUIHash;
            int descriptionUIHash;
            UnityEngine.Sprite sprite;

            if (buildingTech != null)
            {
                Components.EntityInfoComponent infoComponent;
                assetService.GetEntityDefinition(buildingTech.building).GetComponent<Components.EntityInfoComponent>(out infoComponent);
                nameUIHash = infoComponent.nameLocaHash;
                descriptionUIHash = infoComponent.descriptionLocaHash;

                sprite = uiDataService.GetIconForBuilding(buildingTech.building);
            }
            else
            {
                sprite = assetService.GetSprite(technology.technologyID);
                nameUIHash = technology.ui.nameLocaHash;
                descriptionUIHash = technology.ui.descriptionLocaHash;
            }

            // The tooltip is anchored to this element's own RectTransform rather than to
            // researchInfo.
            researchInfo.Setup(
                icon: sprite,
                label: localizationService.GetLocalization(nameUIHash),
                tooltipData: new TooltipData(RectTransform, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData()
                {
                    icon = sprite,
                    title = nameUIHash,
                    description = descriptionUIHash,
                }));
        }
    }
}
