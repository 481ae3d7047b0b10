/*
 * Holds expedition state: the current expedition, an observable active flag that starts false, and
 * a list of created entity ids.
 */
using System.Collections.Generic;
using Service.Data;
using Generator;
namespace Service.Expedition
{
    [EZServiceData]
    public class ExpeditionServiceData
    {
        public ActiveExpedition activeExpedition;
        public Service.Data.ObservableData<bool> isExpeditionActive = new Service.Data.ObservableData<bool>(false);
        public List<int> createdEntities = new List<int>();
    }

}
