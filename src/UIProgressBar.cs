/*
 * Drives a filled image as a progress bar that callers can tint and later restore.
 */
using GentlyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A simple progress bar
/// </summary>
public class UIProgressBar : MonoBehaviour
{
    [SerializeField] GMSlicedFilledImage progressOutput;
    
    Color defaultColor;
    bool  initialized;

    public void SetProgress(float normalizedProgress)
    {
        progressOutput.fillAmount = normalizedProgress;
    }

    public float CurrentValue => progressOutput.fillAmount;

    public void SetOutputColor(Color color)
    {
        // The image's own color is saved on the first tint only, so later tints never overwrite
        // it.
        if (!initialized)
        {
            defaultColor = progressOutput.color;
            initialized = true;
        }

        progressOutput.color = color;
    }

    public void ResetOutputColorToDefault()
    {
        // Before any tint nothing is saved, so the color stays as it is.
        if (!initialized)
            return;
        progressOutput.color = defaultColor;
    }
}
