using System;
using Framework.Services;
using Generator;
using UnityEngine.Serialization;

namespace Service.Settler
{
    public partial interface ISettlerService: IService
    {
        /// <summary>
        /// Counts are 1 by default.
        /// </summary>
        void GiveBirth(int zoneId, int amountChildren = 1);
        void TransformChildToAdult(int zoneId, int amount = 1);
        /// <summary>
        /// The Try form returns an int count.
        /// </summary>
        int TryToKillChild(int zoneId, int amount = 1);
        void KillChild(int zoneId, int amountChildren = 1);
        int TryToKillAdult(int zoneId, int amount = 1);
        void KillAdult(int zoneId, int amountAdults = 1);
        void RemoveCorpse(int zoneId, int amount = 1);
        /// <summary>
        /// Substracts one adult/child from the current distributedAdults/distributedChildren, depending on where the value is greater from zero. Adults will be removed prior to children.
        /// </summary>
        /// <param name="zoneId"></param>
        /// <returns>The id of the removed homeless settler (adult: 0, child: 1), -1 if no settler is available to give</returns>
        int GetHomelessSettler(int zoneId);
    }
    /// <summary>
    /// Serializable, so the field names are part of the stored format.
    /// </summary>
    [Serializable]
    public struct SettlerZoneData
    {
        public int birthTimerEntity;
        public int childToAdultTimerEntity;
        /// <summary>
        /// FormerlySerializedAs lets data saved under the old name deathTimerEntity load into this
        /// field.
        /// </summary>
        [FormerlySerializedAs("deathTimerEntity")] public int deathAdultTimerEntity;
        public int deathChildTimerEntity;
        public int removeCorpseTimerEntity;
        /// <summary>
        /// The distributed counts and the homeless counts are kept separately for children and for
        /// adults.
        /// </summary>
        public int distributedChildren;
        public int distributedAdults;
        public int homelessChildren;
        public int homelessAdults;
    }
}
