/*
 * Data for an entity tooltip: a definition id plus an optional live entity and tech id, and flags
 * for showing construction costs or skipping zone info; each field's Tooltip attribute describes
 * its use.
 */
using GentlyUI.ModularUI;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_EntityTooltipData : UITooltipDataBase
    {
        [Tooltip("An optional entity to attach for updates based on the entity (e.g. unit state). Ignored if 0.")]
        public int entity;


        [Tooltip("The id of the entity definiton.")]
        public int id;

        [Tooltip("An optional tech ID that is used to display info about the research state of the entity definition.")]
        public int techID;


        [Tooltip("Defines whether construction costs should be shown or not.")]
        public bool showCosts;

        [Tooltip("Set to true if no zone related data should be shown.")]
        public bool skipZoneInfo;
    }
}
