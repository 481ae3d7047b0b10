using UnityEngine;

namespace Data
{
    /// <summary>
    /// How much of a resource each adult and each child consumes (or produces) per second. The
    /// struct also carries the fraction not yet consumed, so every zone keeps its own copy.
    /// </summary>
    [System.Serializable]
    public struct ResourceConsumption
    {
        public int resourceID;
        public float adultAmountPerSecond;
        public float childAmountPerSecond;

        [SerializeField]
        private float progress;

        /// <summary>
        /// Amount due for the given headcounts over timespan seconds.
        /// </summary>
        public float GetAmount(float timespan, int adults, int children)
        {
            return timespan * (adults * adultAmountPerSecond + children * childAmountPerSecond);
        }

        /// <summary>
        /// Adds what the headcounts consume in deltaTime seconds to the amount due.
        /// </summary>
        public void Progress(float deltaTime, int adults, int children)
        {
            progress += GetAmount(deltaTime, adults, children);
        }

        /// <summary>
        /// Takes the whole units of the amount due and keeps the fraction; e.g. 2.3 due returns 2
        /// and keeps 0.3.
        /// </summary>
        public int GetIntAndKeepRest()
        {
            int whole = (int)progress;
            progress -= whole;
            return whole;
        }

        /// <summary>
        /// The fraction due that is not yet a whole unit.
        /// </summary>
        public float GetRest()
        {
            return progress;
        }
    }
}
