/*
 * Drives a fill image and optional text as a count-based progress bar. StartProgress resets the
 * count and stores the reciprocal of the maximum. Callers then increment currentAssetsLoadCount
 * and call UpdateProgress, which sets the fill to count times that reciprocal.
 */
using UnityEngine;
using UnityEngine.UI;


public class LoadingSpinner : MonoBehaviour
{
    public Image loadingProgressImage;
    public Text messageText;
    [System.NonSerialized]
    public int currentAssetsLoadCount;
    float oneOverCurrentAssetsToLoad;

    /// <summary> Read-only! </summary>
    public float Progress {
       get => loadingProgressImage.fillAmount;
    }

    public string Message{
        // Without a text component the getter returns "" and the setter does nothing.
        get => (messageText != null) ? messageText.text : "";
        set {
            if( messageText != null ){
                messageText.text = value;
            }
        }
    }

    public bool Visible{
        get => gameObject.activeSelf;
        set => gameObject.SetActive( value );
    }

    /// Useful for the loading screen. Must call UpdateProgress after incrementing it.
    public void StartProgress( int maxCount, string message ){
        Visible = true;
        currentAssetsLoadCount = 0;
        // A maxCount of zero or below gives a factor of 0, so the fill stays empty. With maxCount
        // 4 and a count of 3, the fill is 0.75.
        oneOverCurrentAssetsToLoad = (maxCount > 0) ? 1f / maxCount : 0;
        Message = message;

        UpdateProgress();
    }

    public void UpdateProgress(){
        loadingProgressImage.fillAmount = currentAssetsLoadCount * oneOverCurrentAssetsToLoad;
    }

    void Awake(){
        // Awake shows the spinner empty and sets its message to null.
        StartProgress(0, null);
    }
}
