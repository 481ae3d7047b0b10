using System;
using System.Collections.Generic;
using GentlyUI.Settings;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace GentlyUI
{
    /// <summary>
    /// The root of the UI: owns the canvases (spawned from the prefabs listed in canvasPrefabs),
    /// the UI camera and settings, ticks every registered IUITickable and keeps track of what the
    /// pointer is over.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        [Serializable]
        public class CanvasEntry
        {
            public string identifier;
            public GameObject prefab;
            public bool spawnOnAwake = true;
            public bool activeOnSpawn = true;
        }

        public static UIManager Instance { get; private set; }

        /// <summary>
        /// The elements under the pointer, front-most first, as found by the last
        /// ProcessPointerEventData.
        /// </summary>
        public static List<GameObject> hoveredElements = new List<GameObject>();

        [SerializeField] private Camera uiCamera;
        [SerializeField] private UISettings uiSettings;
        [SerializeField] private List<CanvasEntry> canvasPrefabs = new List<CanvasEntry>();

        static UISettings fallbackSettings;

        readonly Dictionary<string, Canvas> canvases = new Dictionary<string, Canvas>();
        readonly List<IUITickable> tickables = new List<IUITickable>();
        readonly List<IUITickable> priorityTickables = new List<IUITickable>();
        readonly List<IUITickable> tickBuffer = new List<IUITickable>();
        readonly HashSet<IUITickable> registeredTickables = new HashSet<IUITickable>();
        readonly List<RaycastResult> raycastResults = new List<RaycastResult>();
        PointerEventData pointerEventData;
        GMSelectable currentHoveredSelectable;

        public static Camera UICamera
        {
            get
            {
                if (Instance != null && Instance.uiCamera != null)
                    return Instance.uiCamera;
                return Camera.main;
            }
        }

        /// <summary>
        /// The settings of the current manager; without one, those at Resources/UI/UISettings (or
        /// empty settings) are used.
        /// </summary>
        public static UISettings UISettings
        {
            get
            {
                if (Instance != null && Instance.uiSettings != null)
                    return Instance.uiSettings;

                if (fallbackSettings == null)
                {
                    fallbackSettings = Resources.Load<UISettings>("UI/UISettings");
                    if (fallbackSettings == null)
                    {
                        fallbackSettings = ScriptableObject.CreateInstance<UISettings>();
                    }
                }
                return fallbackSettings;
            }
        }

        void Awake()
        {
            Instance = this;

            for (int i = 0; i < canvasPrefabs.Count; i++)
            {
                if (canvasPrefabs[i].spawnOnAwake)
                {
                    SpawnCanvas(canvasPrefabs[i].identifier);
                }
            }
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        // ------------------------------------------------------------------
        // Canvases

        /// <summary>
        /// Instantiates the canvas prefab registered under the identifier below this manager.
        /// Returns the existing canvas when it was spawned already.
        /// </summary>
        public Canvas SpawnCanvas(string identifier)
        {
            if (canvases.TryGetValue(identifier, out Canvas existing) && existing != null)
                return existing;

            CanvasEntry entry = canvasPrefabs.Find(e => e.identifier == identifier);
            if (entry == null || entry.prefab == null)
            {
                Debug.LogError($"No canvas prefab registered for '{identifier}'.");
                return null;
            }

            GameObject instance = Instantiate(entry.prefab, transform);
            instance.name = identifier;
            Canvas canvas = instance.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = instance.AddComponent<Canvas>();
            }
            // a canvas drawn by a camera (screen space, camera) is drawn by the UI camera
            canvas.worldCamera = uiCamera;
            canvases[identifier] = canvas;
            instance.SetActive(entry.activeOnSpawn);
            return canvas;
        }

        /// <summary>
        /// Returns null when no canvas with this identifier has been spawned.
        /// </summary>
        public Canvas GetCanvas(string identifier)
        {
            if (identifier != null && canvases.TryGetValue(identifier, out Canvas canvas) && canvas != null)
                return canvas;
            return null;
        }

        public void ActivateCanvas(string identifier)
        {
            Canvas canvas = GetCanvas(identifier);
            if (canvas == null)
            {
                canvas = SpawnCanvas(identifier);
            }
            if (canvas != null && !canvas.gameObject.activeSelf)
            {
                canvas.gameObject.SetActive(true);
            }
        }

        public void DeactivateCanvas(string identifier)
        {
            Canvas canvas = GetCanvas(identifier);
            if (canvas != null && canvas.gameObject.activeSelf)
            {
                canvas.gameObject.SetActive(false);
            }
        }

        // ------------------------------------------------------------------
        // Ticking

        public void RegisterUITickable(IUITickable tickable)
        {
            if (tickable == null || !registeredTickables.Add(tickable))
                return;

            if (tickable is IUITickablePriority)
            {
                priorityTickables.Add(tickable);
                priorityTickables.Sort((a, b) => ((IUITickablePriority)a).TickQueueIndex.CompareTo(((IUITickablePriority)b).TickQueueIndex));
            }
            else
            {
                tickables.Add(tickable);
            }
        }

        public void UnregisterUITickable(IUITickable tickable)
        {
            if (tickable == null || !registeredTickables.Remove(tickable))
                return;

            if (!priorityTickables.Remove(tickable))
            {
                tickables.Remove(tickable);
            }
        }

        /// <summary>
        /// Ticks the priority tickables first, then all others. Tickables registered during the
        /// tick are ticked from the next frame on; removed ones are skipped at once.
        /// </summary>
        public void Tick()
        {
            float deltaTime = Time.unscaledDeltaTime;

            tickBuffer.Clear();
            tickBuffer.AddRange(priorityTickables);
            tickBuffer.AddRange(tickables);
            for (int i = 0; i < tickBuffer.Count; i++)
            {
                IUITickable tickable = tickBuffer[i];
                if (tickable is UnityEngine.Object unityObject && unityObject == null)
                {
                    UnregisterUITickable(tickable);
                    continue;
                }
                if (!registeredTickables.Contains(tickable))
                    continue;

                try
                {
                    tickable.Tick(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            tickBuffer.Clear();
        }

        // ------------------------------------------------------------------
        // Pointer

        /// <summary>
        /// Raycasts the current pointer position through the event system and remembers the hovered
        /// elements and the front-most hovered selectable.
        /// </summary>
        public void ProcessPointerEventData()
        {
            hoveredElements.Clear();
            currentHoveredSelectable = null;

            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null)
                return;

            PointerEventData data = GetCurrentPointerEventData();
            raycastResults.Clear();
            eventSystem.RaycastAll(data, raycastResults);

            for (int i = 0; i < raycastResults.Count; i++)
            {
                GameObject go = raycastResults[i].gameObject;
                if (go == null) continue;
                hoveredElements.Add(go);

                if (currentHoveredSelectable == null)
                {
                    currentHoveredSelectable = go.GetComponentInParent<GMSelectable>();
                }
            }
        }

        /// <summary>
        /// Pointer data at the current pointer position (kept and reused between calls).
        /// </summary>
        public PointerEventData GetCurrentPointerEventData()
        {
            if (pointerEventData == null)
            {
                pointerEventData = new PointerEventData(EventSystem.current);
            }
            Mouse mouse = Mouse.current;
            if (mouse != null)
            {
                pointerEventData.position = mouse.position.ReadValue();
            }
            return pointerEventData;
        }

        public GMSelectable GetCurrentHoveredSelectable()
        {
            if (currentHoveredSelectable != null)
                return currentHoveredSelectable;
            return GMSelectable.CurrentHovered;
        }
    }
}
