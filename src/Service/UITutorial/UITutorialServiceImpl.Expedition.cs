using UserInterface;

namespace Service.UITutorial
{
    public partial class UITutorialServiceImpl
    {
        /// <summary>
        /// The identifiers of the hints TryTriggerExpeditionTutorial queues start with this.
        /// </summary>
        private const string EXPEDITION_TUTORIAL_PREFIX = "tutorial_expedition";

        /// <summary>
        /// Used when the expedition UI closes: the expedition hints not shown yet leave the
        /// queue, the other hints keep their order. Hints already shown stay marked as shown.
        /// </summary>
        public void UntriggerExpeditionTutorials()
        {
            if (serviceData == null)
            {
                return;
            }

            int count = serviceData.dataQueue.Count;
            for (int i = 0; i < count; i++)
            {
                UIVIEW_Tutorial_InfoData infoData = serviceData.dataQueue.Dequeue();
                if (infoData.identifier == null || !infoData.identifier.StartsWith(EXPEDITION_TUTORIAL_PREFIX))
                {
                    serviceData.dataQueue.Enqueue(infoData);
                }
            }
        }
    }
}
