using System;
using Service.Data;
using UnityEngine;

namespace Service.ResourceShortage
{
  /// <summary>
  /// One kind of shortage consequence of a zone, set up in the settings. Update runs once per
  /// consumption tick and adds the fill value of that tick; each time the bucket holds a full
  /// bucket size, the next of its consequences is due. The size is the value of the size input (what the settlers
  /// consume per tick) times the size curve at the curve input (the number of settlers).
  /// A struct, so every zone gets its own copy of the settings' buckets.
  /// </summary>
  [Serializable]
  public struct ResourceShortageBucket
  {
    public enum BucketSizeCurveInput
    {
      ADULT_CHILD,
      ADULT,
      CHILD,
    }

    public enum BucketSizeInput
    {
      FOOD,
      WATER,
    }

    public enum BucketFillFunction
    {
      FOOD_PERCENTAGE,
      WATER_PERCENTAGE,
      FOOD_SHORTAGE,
      WATER_SHORTAGE,
    }

    public enum BucketConsequenceType
    {
      KILL_ADULT,
      KILL_CHILD,
    }

    public BucketSizeCurveInput curveInput;
    public BucketSizeInput bucketSizeInput;
    public BucketFillFunction bucketFillFunction;
    /// <summary>
    /// Factor of the bucket size over the curve input.
    /// </summary>
    public AnimationCurve bucketSizeCurve;
    /// <summary>
    /// Taken in turn, one per full bucket.
    /// </summary>
    public BucketConsequenceType[] consequences;

    [SerializeField] private float fillLevel;
    [SerializeField] private int nextConsequence;

    [NonSerialized] private float consumptionTick;
    [NonSerialized] private float bucketSize;
    [NonSerialized] private float currentCurveValue;
    [NonSerialized] private IValueProvider curveInputProvider;
    [NonSerialized] private IValueProvider bucketMaxProvider;
    [NonSerialized] private IValueProvider bucketFillValueProvider;

    public void SetConsumptionTick(float consumptionTick)
    {
      this.consumptionTick = consumptionTick;
    }

    public void SetCurveInputProvider(IValueProvider provider)
    {
      curveInputProvider = provider;
    }

    public void SetBucketMaxProvider(IValueProvider provider)
    {
      bucketMaxProvider = provider;
    }

    public void SetBucketFillValueProvider(IValueProvider provider)
    {
      bucketFillValueProvider = provider;
    }

    /// <summary>
    /// Reads the curve input anew and sizes the bucket for it.
    /// </summary>
    public void ResetCurrentCurveValue()
    {
      currentCurveValue = curveInputProvider != null ? curveInputProvider.GetValue() : 0f;
      UpdateBucketSize();
    }

    public void UpdateBucketSize()
    {
      float maxValue = bucketMaxProvider != null ? bucketMaxProvider.GetValue() : 0f;
      float factor = bucketSizeCurve != null ? bucketSizeCurve.Evaluate(currentCurveValue) : 1f;
      bucketSize = maxValue * factor;
    }

    /// <summary>
    /// Fills the bucket by one consumption tick and returns how many consequences are due. An
    /// empty size (no settlers, nothing consumed) or no consumption tick empties the bucket.
    /// </summary>
    public int Update()
    {
      bool sizeChanged = false;
      if (curveInputProvider != null && curveInputProvider.HasValueChanged(out float curveValue))
      {
        currentCurveValue = curveValue;
        sizeChanged = true;
      }

      if (bucketMaxProvider != null && bucketMaxProvider.HasValueChanged(out _))
      {
        sizeChanged = true;
      }

      if (sizeChanged)
      {
        UpdateBucketSize();
      }

      if (bucketSize <= 0f || consumptionTick <= 0f || bucketFillValueProvider == null)
      {
        fillLevel = 0f;
        return 0;
      }

      fillLevel += bucketFillValueProvider.GetValue();
      if (fillLevel < bucketSize)
      {
        return 0;
      }

      int due = (int)(fillLevel / bucketSize);
      fillLevel -= due * bucketSize;
      return due;
    }

    public BucketConsequenceType PopConsequence()
    {
      BucketConsequenceType consequence = consequences[nextConsequence % consequences.Length];
      nextConsequence = (nextConsequence + 1) % consequences.Length;
      return consequence;
    }
  }
}
