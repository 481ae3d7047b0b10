using Framework.Services;
using Generator;
using Service.Expedition;

namespace Service.ExpeditionInput
{
    [EZService]
    public interface IExpeditionInputService : IService
    {
        /// <summary>
        /// Expects unscaled delta time, so input handling keeps running when Time.timeScale is 0.
        /// </summary>
        void Tick(float unscaledDeltaTime);

        public void ExpeditionStart(ActiveExpedition activeExpedition);

        /// <summary>
        /// Selects a entity in an expedition
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="focusCamera"></param>
        /// <returns> Returns false if the Expedition was Aborted </returns>
        public bool SelectEntity(int entity, bool focusCamera);

        public void DeselectEntity(int entity);

        public void SetEntitySelectable(int entity, bool isSelectable);

        void ExpeditionEndCleanup();
    }
}
