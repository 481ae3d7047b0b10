/*
 * Keeps a set of ping markers on a minimap, one per distinct world position. CreateUI resolves the
 * ping prefab path and re-adds the pings the ingame UI service reports for this view type.
 * AddPingAtPosition and RemovePingAtPosition then spawn or return pooled markers, and OnDispose
 * returns all of them. Subclasses pick the view type and prefab by overriding the two virtual
 * properties.
 */
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.IngameUI;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_Minimap_Base : UIDefinitionEZ2
    {
        [InjectService]  protected IIngameUIService ingameUIService;

        /// <summary>
        /// Keyed by exact Vector3 equality, so a ping can only be removed with the same position it
        /// was added with.
        /// </summary>
        private Dictionary<Vector3, UIMinimapItem> pingOutputs = new Dictionary<Vector3, UIMinimapItem>();
        private string minimapPingPath;

        public UIDef_Minimap_Base(UIDefinitionContainer container, object data = null) : base(container, data) { }


        protected virtual string PingViewType => "Minimap";
        protected virtual string PingUIElement => "minimap_ping";

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Must be set before RecreatePings runs, since AddPingAtPosition spawns from this
            // path.
            minimapPingPath = Path.Join("UI", "Elements", PingUIElement);

            // Recreate all pings when necessary
            RecreatePings();
        }

        private void RecreatePings()
        {
            List<Vector3> currentPings = ingameUIService.GetCurrentMinimapPingPosition(PingViewType);

            if (currentPings != null)
            {
                for (int i = 0, length = currentPings.Count; i < length; i++)
                {
                    AddPingAtPosition(currentPings[i]);
                }
            }
        }

        public void AddPingAtPosition(Vector3 position)
        {
            // A second ping at the same position is ignored rather than stacked.
            if (!pingOutputs.ContainsKey(position))
            {
                UIMinimapItem output = UISpawner<UIMinimapItem>.SpawnUI(minimapPingPath, currentContainer);
                output.Setup(position);
                pingOutputs.Add(position, output);
            }
        }

        /// <summary>
        /// Returns a marker to the pool only if one exists at exactly this position; unknown
        /// positions are a no-op.
        /// </summary>
        public void RemovePingAtPosition(Vector3 position)
        {
            if (pingOutputs.TryGetValue(position, out var item))
            {
                UISpawner<UIMinimapItem>.ReturnUI(item);
                pingOutputs.Remove(position);
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();

            foreach (var kvp in pingOutputs)
            {
                UISpawner<UIMinimapItem>.ReturnUI(kvp.Value);
            }
            pingOutputs.Clear();
            pingOutputs = null;
        }
    }
}
