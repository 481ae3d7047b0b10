using System.Collections.Generic;
using GentlyUI.UIElements;
using UnityEngine;

namespace GentlyUI.ModularUI
{
    /// <summary>
    /// The pools behind UISpawner: one pool of inactive instances per prefab path, all parked below
    /// one inactive root object.
    /// </summary>
    internal static class UIPool
    {
        static readonly Dictionary<string, Stack<GameObject>> pools = new Dictionary<string, Stack<GameObject>>();
        static readonly Dictionary<GameObject, string> pathOfInstance = new Dictionary<GameObject, string>();
        static Transform poolRoot;

        static Transform PoolRoot
        {
            get
            {
                if (poolRoot == null)
                {
                    GameObject root = new GameObject("UIPool");
                    root.SetActive(false);
                    Object.DontDestroyOnLoad(root);
                    poolRoot = root.transform;
                }
                return poolRoot;
            }
        }

        /// <summary>
        /// Takes an instance of the prefab at path from the pool, or instantiates a new one, and
        /// places it as last child of parent, active.
        /// </summary>
        public static GameObject Spawn(string path, Transform parent)
        {
            GameObject instance = null;
            if (pools.TryGetValue(path, out Stack<GameObject> pool))
            {
                while (pool.Count > 0 && instance == null)
                {
                    instance = pool.Pop();
                }
            }

            bool fromPool = instance != null;
            if (!fromPool)
            {
                GameObject prefab = UIPrefabLoader.LoadFromPath(path);
                if (prefab == null)
                    return null;

                instance = Object.Instantiate(prefab, parent, false);
                instance.name = prefab.name;
                pathOfInstance[instance] = path;

                IPooledUIResetter[] resetters = instance.GetComponentsInChildren<IPooledUIResetter>(true);
                for (int i = 0; i < resetters.Length; i++)
                {
                    resetters[i].CreatePooledUICache();
                }
            }
            else
            {
                instance.transform.SetParent(parent, false);
            }

            instance.transform.SetAsLastSibling();
            if (!instance.activeSelf)
            {
                instance.SetActive(true);
            }
            // Spawned into a parent that is still hidden (a view that opens after its content is
            // spawned), the element gets no Awake yet; it is initialized here, so that it can be
            // set up right away, as under an active parent. Handed out again from the pool, it is
            // initialized again: ResetPooledUI took back what Initialize set up.
            if (fromPool || !instance.activeInHierarchy)
            {
                GentlyUI.Core.UIBase[] elements = instance.GetComponentsInChildren<GentlyUI.Core.UIBase>(true);
                for (int i = 0; i < elements.Length; i++)
                {
                    elements[i].Initialize();
                }
            }
            return instance;
        }

        /// <summary>
        /// Resets the instance and parks it in the pool of its prefab. Instances that did not come
        /// from a pool are destroyed.
        /// </summary>
        public static void Return(GameObject instance)
        {
            if (instance == null)
                return;

            if (!pathOfInstance.TryGetValue(instance, out string path))
            {
                Object.Destroy(instance);
                return;
            }

            if (!pools.TryGetValue(path, out Stack<GameObject> pool))
            {
                pool = new Stack<GameObject>();
                pools.Add(path, pool);
            }

            if (pool.Contains(instance))
                return;

            IPooledUIResetter[] resetters = instance.GetComponentsInChildren<IPooledUIResetter>(true);
            for (int i = 0; i < resetters.Length; i++)
            {
                resetters[i].ResetPooledUI();
            }

            instance.SetActive(false);
            instance.transform.SetParent(PoolRoot, false);
            pool.Push(instance);
        }
    }

    /// <summary>
    /// Spawns pooled UI elements of type T from prefabs in Resources and takes them back.
    /// </summary>
    public static class UISpawner<T> where T : Component
    {
        /// <summary>
        /// identifier is the Resources path of the prefab (e.g. UI/Elements/text). Returns null
        /// when the prefab is missing or has no T.
        /// </summary>
        public static T SpawnUI(string identifier, RectTransform parent)
        {
            GameObject instance = UIPool.Spawn(identifier, parent);
            if (instance == null)
                return null;

            T component = instance.GetComponent<T>();
            if (component == null)
            {
                Debug.LogError($"UISpawner: the prefab '{identifier}' has no {typeof(T).Name}.");
                UIPool.Return(instance);
            }
            return component;
        }

        public static void ReturnUI(T element)
        {
            if (element == null)
                return;
            UIPool.Return(element.gameObject);
        }

        /// <summary>
        /// Returns every element of the list and empties it. With useAnimator, elements that have
        /// a GMAnimatedContainer play their hide animation first and go back to the pool when it
        /// has finished.
        /// </summary>
        public static void ReturnCollection(ref List<T> collection, bool useAnimator = true)
        {
            if (collection == null)
                return;

            for (int i = 0; i < collection.Count; i++)
            {
                ReturnUI(collection[i], useAnimator);
            }
            collection.Clear();
        }

        /// <summary>
        /// Returns every value of the dictionary and empties it (see the list version).
        /// </summary>
        public static void ReturnCollection<TKey>(ref Dictionary<TKey, T> collection, bool useAnimator = true)
        {
            if (collection == null)
                return;

            foreach (T element in collection.Values)
            {
                ReturnUI(element, useAnimator);
            }
            collection.Clear();
        }

        static void ReturnUI(T element, bool useAnimator)
        {
            if (element == null)
                return;

            if (useAnimator)
            {
                GMAnimatedContainer animatedContainer = element.GetComponent<GMAnimatedContainer>();
                if (animatedContainer != null && animatedContainer.gameObject.activeInHierarchy)
                {
                    Uween.Callback onHidden = null;
                    onHidden = () =>
                    {
                        animatedContainer.OnHide -= onHidden;
                        UIPool.Return(element.gameObject);
                    };
                    animatedContainer.OnHide += onHidden;
                    animatedContainer.HideContainer(false);
                    return;
                }
            }

            ReturnUI(element);
        }
    }
}
