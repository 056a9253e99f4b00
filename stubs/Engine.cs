// Stand-in for the Unity engine's player loop: the scene's objects in creation order, waking
// (Awake, OnEnable, Start), frames (FixedUpdate, Update, coroutines, LateUpdate), Instantiate,
// Destroy at the end of the frame, contacts handed in by the host, and the field setter that
// plays the part of the editor's saved scene. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1 / 60f;
        const float FixedTime = 0.02f;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Where Debug.Log, sound, haptics and screenshots print.</summary>
        public static TextWriter Out = Console.Out;

        /// <summary>While true, new objects are not woken: the host is building the scene.</summary>
        public static bool Building;

        public static int FrameCount { get; private set; }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool s_inFixedUpdate;
        internal static double s_time;
        static float s_fixedGathered;
        static int s_cloning;

        /// <summary>The live objects of the scene, prefabs left out, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects => s_objects.Where(go => !go.m_prefab).ToArray();

        /// <summary>Destroys every object and clears time and input, for a new run.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                DestroyTree(go);
            }
            s_objects.Clear();
            s_pendingDestroy.Clear();
            s_coroutines.Clear();
            Building = false;
            Time.timeScale = 1;
            s_time = 0;
            s_fixedGathered = 0;
            Input.Clear();
        }

        /// <summary>Marks a built hierarchy as a prefab: never woken, updated or shown.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.m_prefab = true;
            }
            return go;
        }

        /// <summary>Loads the built scene: each active object in building order gets Awake of every component, then OnEnable of the enabled ones.</summary>
        public static void Load()
        {
            Building = false;
            foreach (GameObject go in s_objects.ToArray())
            {
                WakeOne(go);
            }
        }

        /// <summary>Sets a serialized field by name, private ones and those of base classes included.</summary>
        public static T Set<T>(this T target, string field, object value) where T : Object
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, Members);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return target;
                }
            }
            throw new ArgumentException("No field " + field + " on " + target.GetType().Name);
        }

        public static void Pointer(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        /// <summary>The left button goes down or up, seen from the next frame.</summary>
        public static void Button(bool down)
        {
            if (Input.s_held != down)
            {
                Input.s_held = down;
                if (down)
                {
                    Input.s_downFrame = FrameCount + 1;
                }
                else
                {
                    Input.s_upFrame = FrameCount + 1;
                }
            }
        }

        /// <summary>The key is pressed for the next frame.</summary>
        public static void Key(KeyCode key) => Input.s_keys[key] = FrameCount + 1;

        /// <summary>A and B touch: each gets OnCollisionEnter2D (OnCollisionEnter for 3D colliders) with the other's collider.</summary>
        public static void Collide(GameObject a, GameObject b)
        {
            Collider2D a2 = a.GetComponent<Collider2D>(), b2 = b.GetComponent<Collider2D>();
            if (a2 != null && b2 != null)
            {
                if (a2.enabled && b2.enabled)
                {
                    // Both sides get a single contact at A's position, whereas Unity reports the
                    // points its physics found; the 3D branch below sets no contacts at all.
                    ContactPoint2D[] contacts = { new ContactPoint2D { point = a.transform.position } };
                    SendAll(a, "OnCollisionEnter2D", new Collision2D { collider = b2, contacts = contacts });
                    SendAll(b, "OnCollisionEnter2D", new Collision2D { collider = a2, contacts = contacts });
                }
                return;
            }
            Collider a3 = a.GetComponent<Collider>(), b3 = b.GetComponent<Collider>();
            if (a3 != null && b3 != null && a3.enabled && b3.enabled)
            {
                SendAll(a, "OnCollisionEnter", new Collision { collider = b3 });
                SendAll(b, "OnCollisionEnter", new Collision { collider = a3 });
            }
        }

        /// <summary>A enters B's trigger: each gets OnTriggerEnter2D with the other's collider.</summary>
        public static void Trigger(GameObject a, GameObject b)
        {
            Collider2D a2 = a.GetComponent<Collider2D>(), b2 = b.GetComponent<Collider2D>();
            if (a2 != null && b2 != null && a2.enabled && b2.enabled)
            {
                SendAll(a, "OnTriggerEnter2D", b2);
                SendAll(b, "OnTriggerEnter2D", a2);
            }
        }

        /// <summary>One frame of the given length.</summary>
        public static void Frame(float seconds = FrameTime)
        {
            FrameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.realtimeSinceStartup += seconds;
            s_time += seconds * Time.timeScale;
            s_fixedGathered += seconds * Time.timeScale;
            while (s_fixedGathered >= FixedTime - 1e-5f)
            {
                s_fixedGathered -= FixedTime;
                s_inFixedUpdate = true;
                try
                {
                    // Only behaviours whose Start has run get FixedUpdate here, so one woken this
                    // frame misses FixedUpdate in its first frame; Unity runs Start before that
                    // frame's FixedUpdate.
                    Broadcast("FixedUpdate");
                    foreach (GameObject go in Live())
                    {
                        foreach (Rigidbody2D body in go.m_components.OfType<Rigidbody2D>())
                        {
                            // Bodies move only by their velocity, with no gravity, drag or
                            // collision response, unlike Unity's Rigidbody2D simulation.
                            go.transform.position += (Vector3)body.velocity * FixedTime;
                        }
                    }
                }
                finally
                {
                    s_inFixedUpdate = false;
                }
            }
            List<Behaviour> unstarted;
            while ((unstarted = Live().SelectMany(go => go.m_components.OfType<Behaviour>()).Where(b => b.m_live && !b.m_started).ToList()).Count > 0)
            {
                foreach (Behaviour b in unstarted)
                {
                    b.m_started = true;
                    if (b.m_live && !b.m_destroyed)
                    {
                        Send(b, "Start");
                    }
                }
            }
            Broadcast("Update");
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (!co.m_done && co.m_frame < FrameCount && s_time >= co.m_resumeAt)
                {
                    Step(co);
                }
            }
            s_coroutines.RemoveAll(co => co.m_done);
            Broadcast("LateUpdate");
            foreach (Object obj in s_pendingDestroy.ToArray())
            {
                if (obj is GameObject go)
                {
                    DestroyTree(go);
                }
                else if (obj is Component c && !c.m_destroyed)
                {
                    if (c is Behaviour b)
                    {
                        SetLive(b, false);
                    }
                    // A destroyed component gets OnDisable but never OnDestroy, which Unity sends
                    // to a destroyed MonoBehaviour that had been awoken.
                    c.m_destroyed = true;
                    c.gameObject.m_components.Remove(c);
                }
            }
            s_pendingDestroy.Clear();
        }

        static IEnumerable<GameObject> Live() => s_objects.ToArray().Where(go => !go.m_destroyed && !go.m_prefab && go.activeInHierarchy);

        static void Broadcast(string message)
        {
            foreach (GameObject go in Live())
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is Behaviour b && b.m_live && b.m_started && !b.m_destroyed && go.activeInHierarchy)
                    {
                        Send(b, message);
                    }
                }
            }
        }

        static void SendAll(GameObject go, string message, object argument)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                Send(c, message, argument);
            }
        }

        /// <summary>Calls the most derived method of that name, public or private, as the engine's messages do.</summary>
        internal static void Send(Component c, string message, params object[] arguments)
        {
            Type type = c.GetType();
            if (!s_messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(Component); t = t.BaseType)
                {
                    method = t.GetMethods(Members).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == arguments.Length);
                }
                s_messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(c, arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        /// <summary>Awake of every component not yet woken, then OnEnable of the enabled ones.</summary>
        internal static void WakeOne(GameObject go)
        {
            if (Building || s_cloning > 0 || go.m_prefab || go.m_destroyed || !go.activeInHierarchy)
            {
                return;
            }
            go.m_woken = true;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!c.m_awoken)
                {
                    c.m_awoken = true;
                    Send(c, "Awake");
                }
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour b && b.m_enabled && go.activeInHierarchy)
                {
                    SetLive(b, true);
                }
            }
        }

        internal static void WakeTree(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                WakeOne(go);
                foreach (Transform child in go.transform.m_children.ToArray())
                {
                    WakeTree(child.gameObject);
                }
            }
        }

        static void SleepTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour b)
                {
                    SetLive(b, false);
                }
            }
            foreach (Coroutine co in s_coroutines)
            {
                co.m_done |= co.m_owner.gameObject == go;
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                SleepTree(child.gameObject);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool active = go.activeInHierarchy;
            if (wasActive && !active)
            {
                SleepTree(go);
            }
            else if (!wasActive && active)
            {
                WakeTree(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            SetLive(b, b.m_enabled && b.m_awoken && b.gameObject.activeInHierarchy);
        }

        /// <summary>OnEnable when a behaviour goes live, OnDisable when it stops being live; nothing when neither.</summary>
        static void SetLive(Behaviour b, bool live)
        {
            if (b.m_live != live)
            {
                b.m_live = live;
                Send(b, live ? "OnEnable" : "OnDisable");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine };
            Step(co);
            if (!co.m_done)
            {
                s_coroutines.Add(co);
            }
            return co;
        }

        static void Step(Coroutine co)
        {
            co.m_frame = FrameCount;
            // A coroutine started on an inactive object just ends here without a message, whereas
            // Unity refuses to start it and logs an error.
            if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy || !co.m_routine.MoveNext())
            {
                co.m_done = true;
                return;
            }
            // Only WaitForSeconds delays here; any other yielded value, a Coroutine included,
            // waits one frame, while Unity waits for a yielded Coroutine to finish.
            co.m_resumeAt = co.m_routine.Current is WaitForSeconds wait ? s_time + wait.m_seconds : 0;
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !s_pendingDestroy.Contains(obj))
            {
                s_pendingDestroy.Add(obj);
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.m_destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                SleepTree(go);
            }
            go.transform.m_parent?.m_children.Remove(go.transform);
            go.transform.m_parent = null;
            foreach (GameObject child in go.transform.m_children.Select(t => t.gameObject).ToArray())
            {
                DestroyTree(child);
            }
            // Objects destroyed here get no OnDestroy message, unlike Unity, which sends it to the
            // destroyed object's awoken scripts.
            go.m_destroyed = true;
            go.m_components.ForEach(c => c.m_destroyed = true);
            s_objects.Remove(go);
        }

        /// <summary>Clones the whole hierarchy: serialized fields copied deeply, references inside it pointed at the clones.</summary>
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            s_cloning++;
            try
            {
                clone = CloneTree(source, clones);
                foreach (KeyValuePair<Object, Object> pair in clones)
                {
                    foreach (FieldInfo field in SerializedFields(pair.Key.GetType()))
                    {
                        field.SetValue(pair.Value, Copy(field.GetValue(pair.Key), clones));
                    }
                }
                clone.name = source.name + "(Clone)";
                if (parent is null)
                {
                    clone.transform.localPosition = source.transform.position;
                    clone.transform.localRotation = source.transform.rotation;
                    clone.transform.localScale = source.transform.lossyScale;
                }
                else
                {
                    clone.transform.SetParent(parent, false);
                }
            }
            finally
            {
                s_cloning--;
            }
            WakeTree(clone);
            return (T)clones[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> clones)
        {
            Transform from = source.transform;
            GameObject go = from is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.m_activeSelf = source.m_activeSelf;
            go.transform.localPosition = from.localPosition;
            go.transform.localRotation = from.localRotation;
            go.transform.localScale = from.localScale;
            clones[source] = go;
            clones[from] = go.transform;
            foreach (Component c in source.m_components)
            {
                if (c != from)
                {
                    Component copy = go.AddComponent(c.GetType());
                    if (c is Behaviour b)
                    {
                        ((Behaviour)copy).m_enabled = b.m_enabled;
                    }
                    clones[c] = copy;
                }
            }
            foreach (Transform child in from.m_children)
            {
                CloneTree(child.gameObject, clones).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static object Copy(object value, Dictionary<Object, Object> clones)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return clones.TryGetValue(obj, out Object clone) ? clone : obj;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(Copy(array.GetValue(i), clones), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(Copy(item, clones));
                    }
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsValueType && !type.IsDefined(typeof(SerializableAttribute), false) || type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return value;
            }
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo field in SerializedFields(type))
            {
                field.SetValue(copy, Copy(field.GetValue(value), clones));
            }
            return copy;
        }

        /// <summary>Public fields and [SerializeField] ones, of this type and its bases; not static, const, readonly or [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Members))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                        && IsSerializable(field.FieldType))
                    {
                        yield return field;
                    }
                }
            }
        }

        static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && type.Namespace == "UnityEngine") || type.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>Serialized arrays, lists and strings left null are made empty, as the editor does.</summary>
        internal static void MakeSerializedEmpty(Component c)
        {
            foreach (FieldInfo field in SerializedFields(c.GetType()))
            {
                Type type = field.FieldType;
                if (field.GetValue(c) != null)
                {
                    continue;
                }
                if (type.IsArray)
                {
                    field.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(c, Activator.CreateInstance(type));
                }
                else if (type == typeof(string))
                {
                    field.SetValue(c, "");
                }
            }
        }
    }
}
