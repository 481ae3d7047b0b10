/*
 * On Awake, sets the preferred height of the nearest LayoutElement on this object or a parent to
 * 150, then deactivates this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDemoOnly : MonoBehaviour
    {
        private void Awake()
        {
            GetComponentInParent<LayoutElement>().preferredHeight = 150;
            gameObject.SetActive(false);
        }
    }
}
