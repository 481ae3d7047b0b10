using Graph.Comparer;

namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// A goal that measures an amount and compares it with a target. The measured amount is kept
    /// by the event service for display.
    /// </summary>
    [System.Serializable]
    public abstract class AmountGoalBase : Goal
    {
        /// <summary>
        /// The goal is met when "current [comparisonType] target" holds.
        /// </summary>
        public ComparisonType comparisonType = ComparisonType.GreaterEqual;
    }

    [System.Serializable]
    public abstract class AmountGoal<T> : AmountGoalBase
    {
        /// <summary>
        /// The amount to compare with.
        /// </summary>
        public abstract T Target { get; }

        /// <summary>
        /// The current amount shown before the goal has been measured.
        /// </summary>
        public virtual T DefaultValue => default;

        /// <summary>
        /// Whether "current [comparisonType] target" holds.
        /// </summary>
        public virtual bool Compare(T current, T target)
        {
            return comparisonType.Matches(System.Collections.Generic.Comparer<T>.Default.Compare(current, target));
        }
    }

    [System.Serializable]
    public abstract class IntGoal : AmountGoal<int>
    {
    }

    [System.Serializable]
    public abstract class FloatGoal : AmountGoal<float>
    {
    }
}
