// Stand-in for Unity's player loop: keeps the live objects and runs Awake, Start and Update as
// Unity does. The player (stubs/Player) drives it one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class SceneHost
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<GameObject> ToDestroy = new List<GameObject>();

        /// <summary>
        /// The live objects without a parent, in the order they were made.
        /// </summary>
        public static IEnumerable<GameObject> Roots
        {
            get { return Objects.Where(o => o.transform.parent == null).ToList(); }
        }

        internal static void Awake(Component component)
        {
            Call(component, "Awake");
        }

        /// <summary>
        /// One frame: Start for each active behaviour that has not started, then Update for every
        /// active one, then the objects destroyed in the frame go.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> waiting;
            while ((waiting = Behaviours().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in waiting)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Call(behaviour, "Update");
            }
            foreach (GameObject go in ToDestroy)
            {
                go.transform.SetParent(null, false);
                go.Kill();
            }
            ToDestroy.Clear();
            Input.EndFrame();
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return Objects.Where(o => o.alive && o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        private static void Call(Component component, string method)
        {
            MethodInfo info = null;
            for (Type type = component.GetType(); info == null && type != typeof(Component); type = type.BaseType)
            {
                info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            if (info == null)
            {
                return;
            }
            try
            {
                info.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
