/*
 * Makes link tags in a text component clickable and highlights the one under the pointer. Each
 * LateUpdate hit-tests the pointer against the links and recolors the vertex colors of the hovered
 * link and the previously hovered one. A click resolves the link ID and, by linkType, opens it as
 * a URL, opens the building action menu for an entity definition, or selects an entity. linkType
 * None disables both behaviors.
 */
using System.Linq;
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Backend;
using Service.Input;
using Service.SelectEntity;
using Service.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UserInterface
{
    public class UITextLink : UIBaseEZ2, IPointerClickHandler
    {
        public enum LinkType
        {
            None,
            URL,
            ActionMenu,
            SelectEntity,
        }
        
        [InjectService] private IBackendService backendService;
        [InjectService] private IUIService uiService;
        [InjectService] private ISelectEntityService selectEntityService;
        [InjectService] private IAssetService assetService;
        [InjectService] private IInputService inputService;

        public GMTextComponent textOutput;

        public LinkType linkType = LinkType.None;
        
        /// <summary>
        /// Link under the pointer in the last LateUpdate, -1 for none. It keeps its value while the
        /// pointer is outside the text rect.
        /// </summary>
        private int linkIndex = -1;
        /// <summary>
        /// Link hovered in the previous frame, used to restore its default color once the pointer
        /// moves off it.
        /// </summary>
        private int lastLinkIndex = -1;

        private Color highlightedColor;
        private Color defaultColor;
        
        
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Both colors are read from the UI settings once, at initialization, and stored by
            // value.
            defaultColor = GentlyUI.UIManager.UISettings.GetColor("link-default");
            highlightedColor = GentlyUI.UIManager.UISettings.GetColor("link-highlight");
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribing here and unsubscribing in OnDisable keeps a disabled component from
            // reacting to re-rendered text.
            textOutput.OnPreRenderText += OnPreRenderText;
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            textOutput.OnPreRenderText -= OnPreRenderText;
        }

        /// <summary>
        /// Resets every link to the default color before the text renders, so a rebuilt mesh keeps
        /// no stale highlight.
        /// </summary>
        private void OnPreRenderText(TMP_TextInfo obj)
        {
            ResetLinkColor();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are ignored while fewer characters are visible than the text holds, so a
            // partly shown link cannot be clicked.
            if (linkType == LinkType.None || textOutput.maxVisibleCharacters < textOutput.text.Length)
            {
                return;
            }
            var currentInputState = inputService.GetCurrentInputState();

            // This local linkIndex shadows the field, so a click leaves the hover state untouched.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(textOutput, currentInputState.pointerPosition, GentlyUI.UIManager.UICamera);
            if (linkIndex != -1)
            {
                var linkInfo = textOutput.textInfo.linkInfo[linkIndex];
                string linkID = linkInfo.GetLinkID();

                if (linkType == LinkType.URL)
                {
                    backendService.OpenURL(linkID);
                }
                else
                {
                    // Non-URL link IDs must parse as an integer entity ID; anything else is
                    // ignored.
                    if (int.TryParse(linkID, out int entityID))
                    {
                        if (linkType == LinkType.ActionMenu)
                        {
                            var entityDef = assetService.GetEntityDefinition(entityID);
                            // The action menu opens only for definitions with a
                            // BuildingCategoryComponent, passing its category as view data.
                            if (entityDef.GetComponent<Components.BuildingCategoryComponent>(out var buildingCategory))
                            {
                                uiService.OpenView(CanvasType.Ingame, "ActionMenu_Buildings", buildingCategory.category);
                            }
                        }
                        else if (linkType == LinkType.SelectEntity)
                        {
                            selectEntityService.SelectEntity(entityID, true, updateInspector: true);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Order matters: a full reset after property changes comes first, then the hovered link is
        /// highlighted, then the previous one is restored if it differs.
        /// </summary>
        private void LateUpdate()
        {
            if (linkType == LinkType.None)
            {
                return;
            }
            
            if (textOutput.havePropertiesChanged)
            {
                ResetLinkColor();
            }
            var currentInputState = inputService.GetCurrentInputState();

            // Hit-testing runs only while the pointer is inside the text rect. Outside it, the
            // last hovered link is painted back to the default color each frame.
            if (RectTransformUtility.RectangleContainsScreenPoint(textOutput.rectTransform, currentInputState.pointerPosition, GentlyUI.UIManager.UICamera))
            {
                linkIndex = TMP_TextUtilities.FindIntersectingLink(textOutput, currentInputState.pointerPosition, GentlyUI.UIManager.UICamera);
                if (linkIndex != -1)
                {
                    SetLinkToColor(this.linkIndex, highlightedColor);
                }

                if (lastLinkIndex != linkIndex && lastLinkIndex != -1)
                {
                    SetLinkToColor(lastLinkIndex, defaultColor);
                }
            }
            else
            {
                if (lastLinkIndex != -1)
                {
                    SetLinkToColor(lastLinkIndex, defaultColor);
                }
            }

            // Because linkIndex is not cleared outside the rect, lastLinkIndex stays on the last
            // hovered link.
            lastLinkIndex = linkIndex;
        }

        /// <summary>
        /// Recolors the four vertices of each visible character in the link, then uploads colors
        /// with a single UpdateVertexData call. Returns one copy of the mesh color array per link
        /// character, taken before that character is changed.
        /// </summary>
        private System.Collections.Generic.List<Color32[]> SetLinkToColor(int linkIndex, Color32 color)
        {
            var linkInfo = textOutput.textInfo.linkInfo[linkIndex];

            var newVertexColors = new System.Collections.Generic.List<Color32[]>();

            for (int i = 0; i < linkInfo.linkTextLength; i++) // Iterate through all the characters of the link.
            {
                int characterIndex = linkInfo.linkTextfirstCharacterIndex + i;

                var charInfo = textOutput.textInfo.characterInfo[characterIndex];
                int meshIndex = charInfo.materialReferenceIndex;
                int vertexIndex = charInfo.vertexIndex;

                // Get the vertex colors of the mesh used by this text element (character or sprite).
                var vertexColors = textOutput.textInfo.meshInfo[meshIndex].colors32;

                newVertexColors.Add(vertexColors.ToArray());
                
                // Make sure this is not an invisible character like a space, carriage return or linefeed.
                if (charInfo.isVisible)
                {
                    // Change the vertex colors of the 4 vertices.
                    vertexColors[vertexIndex + 0] = color;
                    vertexColors[vertexIndex + 1] = color;
                    vertexColors[vertexIndex + 2] = color;
                    vertexColors[vertexIndex + 3] = color;
                }
            }
            
            // Only the Colors32 channel is uploaded; vertex positions stay as they are.
            textOutput.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);

            return newVertexColors;
        }

        /// <summary>
        /// Makes one SetLinkToColor call, and so one vertex upload, per link.
        /// </summary>
        private void ResetLinkColor()
        {
            for (int i = 0; i < textOutput.textInfo.linkCount; i++)
            {
                SetLinkToColor(i, defaultColor);
            }
        }

        public void SetLinkType(LinkType linkType)
        {
            this.linkType = linkType;
        }

    }
}
