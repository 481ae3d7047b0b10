/*
 * Base class for main-menu pages laid out in fixed-column grids. CreateUI adds a centred headline
 * only when the subclass gives a non-zero HeadlineLocaHash. The AddLayoutedContent helpers open
 * grid content with the shared spacing, using either given dimensions or the overridable defaults.
 */
using GentlyUI.ModularUI;
using UnityEngine;
using TMPro;

namespace UserInterface
{
    public abstract class UIDef_MainMenu_LayoutedBase : UIDefinitionEZ2
    {
        public UIDef_MainMenu_LayoutedBase(UIDefinitionContainer container, object data = null) : base(container, data) { }

        protected static readonly Vector2 DEFAULT_SPACING = new Vector2(1, 1);

        /// <summary>
        /// By default the grid has one column of 45-high cells; subclasses override these values to
        /// change what the parameterless helper uses.
        /// </summary>
        protected virtual int DefaultColumnCount => 1;
        protected virtual int DefaultCellHeight => 45;
        protected abstract int HeadlineLocaHash { get; }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // headline implementation
            if (HeadlineLocaHash != 0)
            {
                AddLocalizedText("MainMenu/mm_text_headline", HeadlineLocaHash, TextAlignmentOptions.Center);
            }
        }

        protected void AddLayoutedContent(int columnCount, int cellHeight)
        {
            AddContent_GridFixedColumns(columnCount, cellHeight, DEFAULT_SPACING);
        }

        protected void AddLayoutedContent() {
            AddContent_GridFixedColumns(DefaultColumnCount, DefaultCellHeight, DEFAULT_SPACING);
        }
    }
}
