/*
 * Subclasses must set uiPath in their parameterless constructor, since ShowPage loads it right
 * after new T(). Pages stay in a static cache and are never removed. Hide only deactivates a page,
 * and the next ShowPage reuses the same object, running Refresh but not Awake. type, mode and
 * collider are only stored here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TinyTeam.UI
{
    /// <summary>
    /// A UI page: one a type. The first show loads uiPath from Resources under the UI root and
    /// calls Awake; every show activates the page and calls Refresh.
    /// </summary>
    public class TTUIPage
    {
        public UIType type = UIType.Normal;
        public UIMode mode = UIMode.DoNothing;
        public UICollider collider = UICollider.None;
        public string uiPath = string.Empty;
        public GameObject gameObject;
        public Transform transform;

        /// <summary>
        /// Keyed by T, so each page type has one instance.
        /// </summary>
        private static Dictionary<Type, TTUIPage> allPages = new Dictionary<Type, TTUIPage>();
        private static GameObject uiRoot;

        public TTUIPage(UIType type, UIMode mode, UICollider collider)
        {
            this.type = type;
            this.mode = mode;
            this.collider = collider;
        }

        public virtual void Awake(GameObject go)
        {
        }

        public virtual void Refresh()
        {
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public static void ShowPage<T>() where T : TTUIPage, new()
        {
            TTUIPage page;
            if (!allPages.TryGetValue(typeof(T), out page))
            {
                page = new T();
                allPages[typeof(T)] = page;
                if (uiRoot == null)
                {
                    // Made for the first page shown and shared by all later ones.
                    uiRoot = new GameObject("UIRoot");
                }
                page.gameObject = UnityEngine.Object.Instantiate(Resources.Load(page.uiPath)) as GameObject;
                page.transform = page.gameObject.transform;
                // false keeps the prefab's local position, rotation and scale under UIRoot.
                page.transform.SetParent(uiRoot.transform, false);
                page.Awake(page.gameObject);
            }
            page.gameObject.SetActive(true);
            page.Refresh();
        }
    }
}
