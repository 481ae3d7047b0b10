using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Base class for tooltip UI definitions.
    /// Handles the following:
    ///     - Holding header, content and footer content containers
    ///     - Appending additional definitions to the tooltip
    ///     - Updating the tooltip with new data
    /// </summary>
    public abstract class UIDef_TooltipBase : UIDefinitionEZ2
    {
        /// <summary>
        /// Container that derived classes fill in CreateTooltipContent;
        /// UpdatedAppendedSubDefinitions later creates the appended grid inside it when none exists
        /// yet.
        /// </summary>
        protected GMContent mainContent;

        private GMTextComponent holdInfo;
        private GMTextComponent rightClickInfo;
        private RectTransform subDefinitionContainer;
        private UITooltipDataBase baseData;


        /// <summary>Unboxes the given data into the derived definition's data fields.</summary>
        protected abstract bool ParseData(object data = null);

        /// <summary>Allows the derived classes to add their unique header contents to the header GMContent.</summary>
        protected abstract void CreateTooltipHeader(object data = null);

        /// <summary>Allows the derived classes to add their unique contents to the main GMContent.</summary>
        protected abstract void CreateTooltipContent(object data = null);


        public UIDef_TooltipBase(UIDefinitionContainer container, object data = null) : base(container, data) { }


        /// <summary>
        /// Order matters: data is parsed before the header and content are built, because both read
        /// the parsed fields, and appended definitions go into the same vertical layout after the
        /// derived content.
        /// </summary>
        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Sets baseData, which the right-click line below dereferences, so data must be a
            // UITooltipDataBase here.
            ParseDataInternal(data);
            CreateTooltipHeader(data);

            // Each AddContent opens a nesting level that must be closed by a matching EndContent,
            // so the two inner layouts end up inside the footer content.
            AddContent("content_footer");
                mainContent = AddContent("verticalLayout");
                    CreateTooltipContent(data);
                    AppendDefinitions(data);
                EndContent();

                AddContent("verticalLayout");
                    rightClickInfo = AddLocalizedText("text_subInfo", -301468027, TextAlignmentOptions.Center);
                    rightClickInfo.gameObject.SetActive(baseData.showRightClickInfo); // Will be updated in a PostCreateUI() call as well, to account for async pooling.

                    holdInfo = AddLocalizedText("text_subInfo", -1563174258, TextAlignmentOptions.Center);
                EndContent();
            EndContent();
        }


        /// <summary>
        /// Runs after CreateUI, so it can apply baseData values that were only set once a pooled
        /// definition was reused.
        /// </summary>
        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);

            // The data may not have been initialized in the CreateUI phase in case the ui definition had to be pulled from a pool.
            rightClickInfo.gameObject.SetActive(baseData.showRightClickInfo);
        }


        /// <summary>
        /// Does nothing when there is no base data or nothing to append, so no grid container is
        /// created in that case.
        /// </summary>
        private void AppendDefinitions(object data)
        {
            if (baseData != null && baseData.definitionsToAppend != null)
            {
                float spacing = UIManager.UISettings.GetPadding("layout_defaultSpacing");
                // Three fixed columns, 40 units per cell, with the default layout spacing on both
                // axes.
                subDefinitionContainer = AddContent_GridFixedColumns(3, 40f, Vector2.one * spacing).transform as RectTransform;

                foreach (KeyValuePair<Type, object> kvp in baseData.definitionsToAppend)
                {
                    SpawnSubDefinition(subDefinitionContainer, kvp.Key, kvp.Value);
                }

                EndContent();
            }
        }


        /// <summary>
        /// Any pending UI update is cancelled before the tooltip is refreshed with the new data.
        /// </summary>
        public override void BroadcastData(object data)
        {
            base.BroadcastData(data);
            CancelUIUpdate();
            OnUpdateTooltip(data);
        }


        /// <summary>
        /// The default refresh spawns a fresh definition of the same concrete type into the root
        /// container; derived tooltips override this to update in place.
        /// </summary>
        public virtual void OnUpdateTooltip(object data)
        {
            Type type = GetType();
            UIDefinitionSpawner.SpawnDefinition(rootContainer.RectTransform, type, data);
        }


        /// <summary>
        /// Data of any other type is ignored, leaving the existing sub-definitions untouched.
        /// </summary>
        public virtual void UpdatedAppendedSubDefinitions(object data)
        {
            if (data is UITooltipDataBase tdata)
            {
                baseData = tdata;

                if (tdata.definitionsToAppend != null)
                {
                    // Creates the grid lazily under the main content. Two EndContent calls close
                    // both the grid and the main content container entered just before.
                    if (subDefinitionContainer == null)
                    {
                        SetCurrentContainer(mainContent.container);
                        float spacing = UIManager.UISettings.GetPadding("layout_defaultSpacing");
                        subDefinitionContainer = AddContent_GridFixedColumns(3, 40f, Vector2.one * spacing).transform as RectTransform;
                        EndContent();
                        EndContent();
                    }
                    else subDefinitionContainer.gameObject.SetActive(true);

                    foreach (KeyValuePair<Type, object> kvp in tdata.definitionsToAppend)
                    {
                        SpawnSubDefinition(subDefinitionContainer, kvp.Key, kvp.Value);
                    }
                }
                else
                {
                    // With nothing to append, returns all spawned sub-definitions and hides the
                    // empty grid instead of destroying it.
                    ReturnAllSubdefinitions();

                    if (subDefinitionContainer != null)
                        subDefinitionContainer.gameObject.SetActive(false);
                }
            }
        }


        /// <summary>
        /// baseData is kept from the previous call when data is not a UITooltipDataBase, while the
        /// derived ParseData still runs.
        /// </summary>
        private void ParseDataInternal(object data = null)
        {
            if (data is UITooltipDataBase udata)
            {
                baseData = udata;
            }

            ParseData(data);
        }
    }
}
