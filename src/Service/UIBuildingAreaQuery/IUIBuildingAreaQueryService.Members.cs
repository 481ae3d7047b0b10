using Components;

namespace Service.UIBuildingAreaQuery {
    public partial interface IUIBuildingAreaQueryService {
        public partial class BuildingAreaQueryServiceData {
            public partial class BuildingAreaQueryData {
                /// <summary>
                /// The world of the queried entity when it is a zone world (a placed building),
                /// else null.
                /// </summary>
                private EZEcsWorld zoneWorld;

                /// <summary>
                /// The world of the queried entity when it is the misc world (a building-mode
                /// preview), else null.
                /// </summary>
                private EZMiscWorld miscWorld;
            }
        }
    }
}
