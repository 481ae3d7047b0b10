/*
 * Holds WorkerDistributionSystem2's state: asset, zone profession and worker services, a queue of
 * profession IDs, four dictionaries that each map an int key to a LinkedList of DistributionData,
 * and four building filters, each with its own FilterInOutData. It also keeps a recalculate flag,
 * a profession amount and observable profession data.
 */
using System.Collections.Generic;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class WorkerDistributionSystem2
    {
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;
        [InjectService] private Service.Worker.IWorkerService workerService;

        /// <summary>
        /// A Queue returns entries first in, first out, and Dequeue throws when it is empty.
        /// </summary>
        private Queue<int> professionsWithNoWorkers;
        /// <summary>
        /// Each value is a LinkedList, which can remove a node it already holds in constant time.
        /// </summary>
        private Dictionary<int, LinkedList<Systems.WorkerDistributionSystem2.DistributionData>> buildingsThatNeedSettlersByProfession;
        private Dictionary<int, LinkedList<Systems.WorkerDistributionSystem2.DistributionData>> priorityBuildingsByProfession;
        private Dictionary<int, LinkedList<Systems.WorkerDistributionSystem2.DistributionData>> emptyProductionBuildingsByProfession;
        private Dictionary<int, LinkedList<Systems.WorkerDistributionSystem2.DistributionData>> buildingsByProfession;
        private EcsFilter<NoFilterData> filterBuildingsWithoutProfs;
        private EcsFilter<NoFilterData> filterBuildingThatNeedProfs;
        private EcsFilter<NoFilterData> filterBuildingsWithProfs;
        private EcsFilter<NoFilterData> filterBuildingsWithPriority;
        /// <summary>
        /// A bool field that starts false until set.
        /// </summary>
        private bool recalculate;
        private int professionAmount;
        /// <summary>
        /// professionsInUse and professionsCount are observable wrappers over int-keyed data;
        /// neither has an initializer.
        /// </summary>
        private Service.Data.ObservableDictionary<int, int> professionsInUse;
        private Service.Data.ObservableData<Dictionary<int, int>> professionsCount;
        private FilterInOutData filterInOutNeedsProfs;
        private FilterInOutData filterInOutWithoutProf;
        private FilterInOutData filterInOutWithProfs;
        private FilterInOutData filterInOutPriority;
    }
}
