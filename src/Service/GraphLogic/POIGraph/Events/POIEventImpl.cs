/*
 * Base classes for the handlers that run POI graph events. The non-generic POIEventImpl lets
 * callers hold any handler and pass it a plain POIEvent. POIEventImpl<T> casts that event to its
 * own type, places it in data for the length of one call and restores the previous value
 * afterwards; subclasses read their settings from data. Start runs ExecuteStartLogic and then
 * UpdateMetaData, StartMetadataUpdate runs only UpdateMetaData, and End runs ExecuteEndLogic and
 * returns its fluff data. All three are skipped under forceExecution when skipForceExecution is
 * true.
 */
using UnityEngine;
using Framework;
using Graph.POIGraph.Events;
using Graph.POIGraph.Requirements;
using Service.Expedition;
using Service.Asset;
using Service.GraphLogic.POIGraph;
using Service.GraphLogic;
using Service.EntityManager;
using Service.POI;
using SharedData.Data.Expeditions;

namespace Service.GraphLogic.POIGraph.Events
{
    public abstract class POIEventImpl
    {
        public abstract void Start(POIEvent data, ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution);
        public abstract void StartMetadataUpdate(POIEvent data, ActiveExpedition activeExpedition, bool forceExecution);
        public abstract GraphLogicServiceImpl.POIEventFluffData End(POIEvent data, ActiveExpedition activeExpedition, int explorerEntity,
            GraphLogicServiceImpl.POIEventFluffData fluffData, bool forceExecution);
    }

    public abstract class POIEventImpl<T> : POIEventImpl where T : POIEvent
    {
        protected T data;
        /// <summary>
        /// False by default; a subclass sets it in its constructor to be skipped under forced
        /// execution.
        /// </summary>
        protected bool skipForceExecution;

        protected POIEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this, true);
        }

        protected abstract void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution);
        protected abstract void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution);
        protected abstract GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity,
            GraphLogicServiceImpl.POIEventFluffData fluffData);

        public override void Start(POIEvent data, ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            // Saving and restoring data keeps the outer call's event in place if a handler starts
            // another event on this same instance during the call.
            var previousData = this.data;
            // The cast throws InvalidCastException when the event is not of type T.
            this.data = (T)data;

            if (forceExecution && skipForceExecution)
            {
                Debug.Log($"{data.GetType()} skipped!");
            }
            else
            {
                // Start logic runs before the metadata update, so UpdateMetaData sees what
                // ExecuteStartLogic changed.
                ExecuteStartLogic(activeExpedition, explorerEntity, forceExecution);
                UpdateMetaData(activeExpedition, forceExecution);
                Debug.Log($"{data.GetType()} executed!");
            }

            this.data = previousData;
        }

        public override void StartMetadataUpdate(POIEvent data, ActiveExpedition activeExpedition, bool forceExecution)
        {
            var previousData = this.data;
            this.data = (T)data;

            if (forceExecution && skipForceExecution)
            {
                Debug.Log($"{data.GetType()} metadata update skipped!");
            }
            else
            {
                UpdateMetaData(activeExpedition, forceExecution);
                Debug.Log($"{data.GetType()} metadata update executed!");
            }

            this.data = previousData;
        }

        public override GraphLogicServiceImpl.POIEventFluffData End(POIEvent data, ActiveExpedition activeExpedition, int explorerEntity,
            GraphLogicServiceImpl.POIEventFluffData fluffData, bool forceExecution)
        {
            var previousData = this.data;
            this.data = (T)data;

            // A skipped End hands back the incoming fluffData unchanged.
            if (forceExecution && skipForceExecution) return fluffData;

            // End is a separate call from Start. Handlers that keep state in fields between the
            // two depend on Start being called before End on the same instance.
            var returnFluffData = ExecuteEndLogic(activeExpedition, explorerEntity, fluffData);

            this.data = previousData;

            return returnFluffData;
        }
    }
}
