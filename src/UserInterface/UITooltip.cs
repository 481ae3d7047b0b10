/*
 * Holds the TooltipData passed to Setup and returns it on request. RemoveTooltip destroys only
 * this component, not its GameObject.
 */
using UnityEngine;

namespace UserInterface
{
    public class UITooltip : MonoBehaviour, ITooltip
    {
        private TooltipData data;
        
        public void Setup(TooltipData data)
        {
            this.data = data;
        }

        public void RemoveTooltip()
        {
            Destroy(this);
        }

        public TooltipData GetTooltipData()
        {
            return data;
        }
    }
}
