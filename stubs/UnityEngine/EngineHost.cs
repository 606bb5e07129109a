// Stand-in for the Unity engine's player loop: it keeps the scene, delivers messages by name,
// copies objects and resumes coroutines. Frame, Pause, Quit, PressKey and Clear are the host's
// calls, made by the example program and the tests in the engine's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        const BindingFlags AnyMember = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic
            | BindingFlags.Instance | BindingFlags.Static;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static bool copying;

        public static int frameCount { get; private set; }

        internal static void Register(GameObject gameObject)
        {
            lock (objects)
            {
                objects.Add(gameObject);
            }
        }

        internal static GameObject[] Objects()
        {
            lock (objects)
            {
                return objects.ToArray();
            }
        }

        static Component[] Running()
        {
            return Objects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToArray())
                .Where(c => c.awoken && !(c is Behaviour b && !b.enabled)).ToArray();
        }

        /// <summary>
        /// Calls the named method declared on the component's class or the nearest base that
        /// declares it, whatever its access; a static one too. An exception is logged, as the
        /// engine does, and the next component still gets its message.
        /// </summary>
        internal static void Send(Component component, string message, params object[] args)
        {
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                var method = type.GetMethods(AnyMember).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(method.IsStatic ? null : component, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogError(e.InnerException);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Awake reaches each component once, when its object is first active in the hierarchy.
        /// </summary>
        internal static void AwakeHierarchy(GameObject gameObject)
        {
            if (copying || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var component in gameObject.components.ToArray())
            {
                if (!component.awoken)
                {
                    component.awoken = true;
                    Send(component, "Awake");
                }
            }
            foreach (var child in gameObject.transform.children.ToArray())
            {
                AwakeHierarchy(child.gameObject);
            }
        }

        /// <summary>
        /// Runs one frame: Start before a component's first Update, Update, the coroutines whose
        /// wait is over, then OnPostRender.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            foreach (var component in Running().Where(c => !c.started))
            {
                component.started = true;
                Send(component, "Start");
            }
            foreach (var component in Running())
            {
                Send(component, "Update");
            }
            foreach (var routine in routines.ToArray())
            {
                routine.Resume();
            }
            foreach (var component in Running())
            {
                Send(component, "OnPostRender");
            }
            Input.keysDown.Clear();
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        public static void Pause(bool pause)
        {
            foreach (var component in Running())
            {
                Send(component, "OnApplicationPause", pause);
            }
        }

        /// <summary>
        /// OnApplicationQuit reaches every running component, then the scene is destroyed.
        /// </summary>
        public static void Quit()
        {
            foreach (var component in Running())
            {
                Send(component, "OnApplicationQuit");
            }
            Clear();
        }

        /// <summary>
        /// Destroys every object of the scene, as unloading it does.
        /// </summary>
        public static void Clear()
        {
            foreach (var gameObject in Objects().Where(o => o.transform.parent == null))
            {
                Destroy(gameObject);
            }
            routines.Clear();
        }

        internal static void Destroy(Object obj)
        {
            var gameObject = obj as GameObject;
            var component = obj as Component;
            if (gameObject != null)
            {
                foreach (var child in gameObject.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
                foreach (var each in gameObject.components.ToArray())
                {
                    Destroy(each);
                }
                gameObject.transform.parent = null;
                lock (objects)
                {
                    objects.Remove(gameObject);
                }
            }
            else if (component != null)
            {
                if (component.awoken)
                {
                    Send(component, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Copies a GameObject's hierarchy with its components (public and [SerializeField]
        /// fields; those that point inside the original point at the copies), or any other object
        /// as it is. The copy wakes once it is whole.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original.Clone();
            }
            var copies = new Dictionary<Object, Object>();
            copying = true;
            var root = CopyTree(source, copies);
            copying = false;
            root.name = source.name + "(Clone)";
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, copies);
            }
            AwakeHierarchy(root);
            return copies[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                copies[component] = clone;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, copies);
                childCopy.transform.parent = copy.transform;
            }
            return copy;
        }

        static void CopyFields(Object source, Object copy, Dictionary<Object, Object> copies)
        {
            for (var type = source.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(AnyMember & ~BindingFlags.Static))
                {
                    if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    var value = field.GetValue(source);
                    Object mapped;
                    if (value is Object target && copies.TryGetValue(target, out mapped))
                    {
                        value = mapped;
                    }
                    field.SetValue(copy, value);
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var started = new Routine { owner = owner, body = routine };
            routines.Add(started);
            started.Step();
        }

        /// <summary>
        /// A yielded null waits for the next frame; WWW and AssetBundleRequest wait until done.
        /// A routine ends with its owner's object.
        /// </summary>
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            object waitFor;
            int yieldedAt;

            public void Resume()
            {
                if (owner == null || !owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(this);
                }
                else if (yieldedAt < frameCount && !(waitFor is CustomYieldInstruction wait && wait.keepWaiting)
                    && !(waitFor is AsyncOperation operation && !operation.isDone))
                {
                    Step();
                }
            }

            public void Step()
            {
                bool more;
                try
                {
                    more = body.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    more = false;
                }
                if (!more)
                {
                    routines.Remove(this);
                    return;
                }
                waitFor = body.Current;
                yieldedAt = frameCount;
            }
        }
    }
}
