/*
 * Builds a debug menu with a header, a dropdown and a content area below it. Each dropdown entry
 * carries a page definition type, and selecting an entry spawns that type into the content area.
 * Creation data may be an int that picks the first page shown. The current index can be read back
 * in the same form. UIDebugMenu is an abstract base for pages; its buttons write a log line before
 * running their action.
 */
using System.Collections.Generic;
using Data;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Framework;
using Service.EventService;
using Service.Expedition;
using Service.Timer;
using Service.UIData;
using UnityEngine;
using Service.Asset;
using Service.Zone;
using UnityEngine.Events;

namespace UserInterface
{
    namespace DebugUI{
        public abstract class UIDebugMenu : UIDefinitionEZ2
        {
            public UIDebugMenu(UIDefinitionContainer container, object data = null)
            : base(container, data)
            {
            }

            /// <summary>
            /// Wraps onClick so every press first logs the label and customOutput. Because the
            /// default customOutput is "" rather than null, the ": " separator is always appended.
            /// For example, label "Add" gives "CHEAT-BUTTON PRESSED: Add : ". The created button is
            /// returned to the caller.
            /// </summary>
            protected GMButton AddCheatButton(string buttonType, UnityAction onClick, string label = null, Sprite icon = null, string customOutput = "")
            {
                return AddButton(buttonType, () =>
                {
                    Framework.Logger.Log("CHEAT-BUTTON PRESSED: " + label + " " + (customOutput != null ? ": " + customOutput : ""));
                    onClick();
                }, label, icon);
            }

            /// <summary>
            /// Same logging wrapper as the overload above, but with no button type. The button from
            /// AddButton is not returned, so the caller cannot keep a reference to it.
            /// </summary>
            protected void AddCheatButton(UnityAction onClick, string label = null, Sprite icon = null, string cheatText = "")
            {
                AddButton(
                    () =>
                    {
                        Framework.Logger.Log("CHEAT-BUTTON PRESSED: " + label + " " + (cheatText != null ? ": " + cheatText : ""));
                        onClick();
                    },
                    label,  icon
                );
            }
        }

        public class UIDef_DebugMenu : UIDefinitionEZ2
        {
            
            GMContent mainContent;
            GMDropdown contentSelection;

            public UIDef_DebugMenu(UIDefinitionContainer container, object data = null)
            : base(container, data)
            {
            }

            public override void CreateUI(object data = null)
            {
                AddLocalizedHeader(1975355998);

                mainContent = AddContent("content_footer");

                var options = new List<GMDropdown.DropdownOptionData>()
                {
                    new GMDropdown.DropdownOptionData("Cheats", typeof(UIDef_DebugMenu_Cheats)),
                    new GMDropdown.DropdownOptionData("Zones", typeof(UIDef_DebugMenu_Zones)),
                    new GMDropdown.DropdownOptionData("Game", typeof(UIDef_DebugMenu_Game)),
                    new GMDropdown.DropdownOptionData("UI", typeof(UIDef_DebugMenu_UI)),
                    new GMDropdown.DropdownOptionData("Serialization", typeof(UIDef_DebugMenu_Serialization)),
                    new GMDropdown.DropdownOptionData("Expeditions", typeof(UIDef_DebugMenu_Expeditions)),
                    new GMDropdown.DropdownOptionData("Audio", typeof(UIDef_DebugMenu_Audio)),
                    new GMDropdown.DropdownOptionData("Events", typeof(UIDef_DebugMenu_Events)),
                    new GMDropdown.DropdownOptionData("Global Variables", typeof(UIDef_DebugMenu_GlobalVariables))
                };

                int startIndex = 0;
                // Only a boxed int changes the start page, so null or any other data opens entry 0
                // ("Cheats"). For example, data 2 opens the "Game" page.
                if(data is int)
                {
                    var castData = (int)data;
                    startIndex = castData;
                }

                // The dropdown must be assigned before OnValueChanged runs, because that method
                // reads contentSelection rather than its index argument.
                contentSelection = AddDropdown(startIndex, OnValueChanged, options);

                // Spawns the start page right away, through the same method that a user selection
                // goes through.
                OnValueChanged(startIndex);
                
                EndContent();
            }

            /// <summary>
            /// Ignores the index argument and reads the dropdown's stored Value instead. The
            /// option's Data must be a System.Type, because it is cast directly and passed to
            /// SpawnSubDefinition.
            /// </summary>
            void OnValueChanged(int index)
            {
                var value = contentSelection.Options[contentSelection.Value].Data;
                SpawnSubDefinition(mainContent.container, (System.Type)value); 
            }

            /// <summary>
            /// The returned index matches the int that CreateUI accepts as creation data.
            /// </summary>
            public int GetCurrentContentIndex()
            {
                return contentSelection.Value;
            }
        }
    }
}
