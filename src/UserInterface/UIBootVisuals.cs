/*
 * Boot screen overlay that shows the build version and load progress as an image fill, and removes
 * itself one frame after being asked to.
 */
using System.Collections;
using BuildManager;
using GentlyUI.UIElements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIBootVisuals : MonoBehaviour
    {
        public float CurrentDisplayedProgress => progressOutput.fillAmount;
        
        [SerializeField] private GMImageComponent progressOutput;
        
        [SerializeField] private TextMeshProUGUI version;
        
        [SerializeField]
        private GameObject developerInfo;

        private void Awake()
        {
            // Starts empty; SetProgress later writes the fill directly, with no smoothing.
            progressOutput.fillAmount = 0;
            version.text = BuildManagerRuntimeSettings.Instance.VersionCode + " #" + BuildManagerRuntimeSettings.Instance.GitHash + " [Version]";
            developerInfo.gameObject.SetActive(false);
        }

        public void DestroyBootVisuals()
        {
            StartCoroutine(DestroyBootVisualsNextFrame());
        }
        
        public void SetProgress(float progress)
        {
            progressOutput.fillAmount = progress;
        }

        private IEnumerator DestroyBootVisualsNextFrame()
        {
            // Yielding null resumes on the next frame, so the object survives until the frame
            // after DestroyBootVisuals was called.
            yield return null;
            Destroy(gameObject);
        }
    }
}
