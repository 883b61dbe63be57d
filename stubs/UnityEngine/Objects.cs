// Stand-in of the Unity engine: its objects, components and frames, only as far as the scripts call them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        bool _destroyed;

        public string name { get; set; }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        // Unity's null check: a destroyed object equals null and is false as a bool.
        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // There is one scene here and it is never unloaded.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            var gameObject = obj as GameObject;
            if (gameObject != null)
            {
                foreach (var component in gameObject.components.ToList()) DestroyImmediate(component);
                GameObject.live.Remove(gameObject);
            }
            var destroyed = obj as Component;
            if (destroyed != null)
            {
                Frames.Call(destroyed, "OnDestroy");
                destroyed.gameObject.components.Remove(destroyed);
            }
            obj._destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.live.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            live.Add(this);
        }

        /// <summary>Runs the new component's Awake, as Unity does.</summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            Frames.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    /// <summary>
    /// The stand-in's own hook in place of Unity's player loop: a test or a program plays the frames.
    /// Each frame advances the clocks, then runs Start once before a component's first Update.
    /// </summary>
    public static class Frames
    {
        public static void Play(int count = 1, float deltaTime = 0.1f)
        {
            for (var i = 0; i < count; ++i)
            {
                Time.deltaTime = deltaTime;
                Time.time += deltaTime;
                Time.realtimeSinceStartup += deltaTime;
                foreach (var behaviour in ActiveBehaviours())
                {
                    if (!behaviour || !behaviour.gameObject.activeSelf) continue;
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        Call(behaviour, "Start");
                    }
                    Call(behaviour, "Update");
                }
            }
        }

        /// <summary>Sends OnApplicationPause to the active components, as Unity does when the app goes to the background and back.</summary>
        public static void Pause(bool pause)
        {
            foreach (var behaviour in ActiveBehaviours())
                Call(behaviour, "OnApplicationPause", pause);
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            return GameObject.live.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        // Lifecycle methods are private in the scripts, so they are found by name, as Unity does.
        internal static void Call(Object target, string method, params object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                       BindingFlags.DeclaredOnly | BindingFlags.DoNotWrapExceptions;
            for (var type = target.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                var found = type.GetMethod(method, flags, null, args.Select(arg => arg.GetType()).ToArray(), null);
                if (found != null)
                {
                    found.Invoke(target, flags, null, args, null);
                    return;
                }
            }
        }
    }
}
