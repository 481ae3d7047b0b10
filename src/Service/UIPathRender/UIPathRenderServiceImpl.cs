/*
 * Spawns and tracks path renderers, built either from an explicit point array or bound to an
 * entity, and clears them on request or when a session ends. Every renderer is instantiated from
 * one prefab that is loaded from Resources on first use and then cached in a field.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework.Services;
using UnityEngine;
using UserInterface;
using Object = UnityEngine.Object;

namespace Service.UIPathRender
{
    public class UIPathRenderServiceImpl : IUIPathRenderService
    {
        private List<UIPathRenderer> paths = new List<UIPathRenderer>();
        private UIPathRenderer pathRendererPrefab;
        private UIPathRenderer PathRendererPrefab
        {
            get
            {
                if (pathRendererPrefab == null)
                {
                    // Loaded lazily, so the first DisplayPath or DisplayPathForEntity call pays
                    // for the load.
                    pathRendererPrefab = Resources.Load<UIPathRenderer>(System.IO.Path.Join("UI", "UIPathRenderer"));
                }

                return pathRendererPrefab;
            }
        }

        public void ClearAllPaths()
        {
            // Clears each tracked renderer but leaves it in the list, so a later ClearPath on it
            // still finds it.
            for (int i = 0, n = paths.Count; i < n; i++)
            {
                paths[i].Clear();
            }
        }

        public void ClearPath(UIPathRenderer path)
        {
            // Renderers this service did not create, or has already removed, are ignored.
            if (paths.Contains(path))
            {
                path.Clear();
                paths.Remove(path);
            }
        }

        public UIPathRenderer DisplayPath(Vector3[] path)
        {
            UIPathRenderer pathRenderer = Object.Instantiate(PathRendererPrefab).GetComponent<UIPathRenderer>();
            // The position is reset to the origin before the path is set; DisplayPathForEntity
            // does the same before attaching.
            pathRenderer.transform.position = Vector3.zero;
            pathRenderer.SetPath(path);
            paths.Add(pathRenderer);
            return pathRenderer;
        }

        public UIPathRenderer DisplayPathForEntity(int entity)
        {
            UIPathRenderer pathRenderer = Object.Instantiate(PathRendererPrefab).GetComponent<UIPathRenderer>();
            pathRenderer.transform.position = Vector3.zero;
            pathRenderer.AttachToEntity(entity);
            paths.Add(pathRenderer);
            return pathRenderer;
        }

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnExitSession()
        {
            // Ending a session clears every tracked renderer.
            ClearAllPaths();
        }

        public void OnNewSession()
        {
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }
    }
}
