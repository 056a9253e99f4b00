// Stand-in for the Unity engine's Time, Input, Screen, Debug, Application, ScreenCapture and
// JsonUtility. Input is set by the host (Engine.Pointer, Engine.Button, Engine.Key); JSON is
// read and written by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;

        public static float unscaledDeltaTime { get; internal set; }

        public static float realtimeSinceStartup { get; internal set; }

        /// <summary>Frame time times timeScale; inside FixedUpdate the fixed step.</summary>
        public static float deltaTime => Engine.s_inFixedUpdate ? 0.02f : unscaledDeltaTime * timeScale;
    }

    /// <summary>
    /// Only Space and P exist in this stub, whereas Unity's KeyCode has many more keys, so the
    /// host's key command can parse only these two names.
    /// </summary>
    public enum KeyCode
    {
        Space,
        P,
    }

    public static class Input
    {
        internal static bool s_held;
        internal static int s_downFrame = -1;
        internal static int s_upFrame = -1;
        internal static readonly Dictionary<KeyCode, int> s_keys = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 can ever be held here, unlike Unity, which also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_held;

        public static bool GetMouseButtonDown(int button) => button == 0 && s_downFrame == Engine.FrameCount;

        public static bool GetMouseButtonUp(int button) => button == 0 && s_upFrame == Engine.FrameCount;

        public static bool GetKeyDown(KeyCode key) => s_keys.TryGetValue(key, out int frame) && frame == Engine.FrameCount;

        internal static void Clear()
        {
            s_held = false;
            s_downFrame = s_upFrame = -1;
            s_keys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, where Unity gives the size of the actual screen or
        /// window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Out.WriteLine(message);

        /// <summary>
        /// The context object is dropped here; Unity uses it to point at that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
    }

    public static class Application
    {
        /// <summary>Set and created by the host.</summary>
        public static string persistentDataPath { get; set; } = ".";
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Writes a line and saves no file, unlike Unity, which saves a screenshot image.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize) => Engine.Out.WriteLine("[screenshot] " + filename + " x" + superSize);
    }

    /// <summary>Public and [SerializeField] fields of [Serializable] types, nested, with lists and arrays.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => Write(obj, obj.GetType()).ToJsonString();

        public static T FromJson<T>(string json)
        {
            try
            {
                if (!(JsonNode.Parse(json) is JsonObject node))
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                return (T)Read(node, typeof(T));
            }
            catch (Exception e) when (!(e is ArgumentException))
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        static JsonNode Write(object value, Type type)
        {
            if (value == null)
            {
                return null;
            }
            if (type == typeof(string) || type.IsPrimitive || type.IsEnum)
            {
                return JsonValue.Create(JsonSerializer.SerializeToElement(type.IsEnum ? Convert.ToInt32(value) : value));
            }
            if (value is IList list)
            {
                JsonArray array = new JsonArray();
                foreach (object item in list)
                {
                    array.Add(Write(item, ElementType(type)));
                }
                return array;
            }
            JsonObject obj = new JsonObject();
            foreach (FieldInfo field in Engine.SerializedFields(type))
            {
                obj[field.Name] = Write(field.GetValue(value), field.FieldType);
            }
            return obj;
        }

        static object Read(JsonNode node, Type type)
        {
            if (node == null)
            {
                return null;
            }
            if (type == typeof(string) || type.IsPrimitive)
            {
                return node.Deserialize(type);
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, node.GetValue<int>());
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                JsonArray array = node.AsArray();
                IList list = type.IsArray ? Array.CreateInstance(ElementType(type), array.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < array.Count; i++)
                {
                    object item = Read(array[i], ElementType(type));
                    if (type.IsArray)
                    {
                        list[i] = item;
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            object result = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
            JsonObject obj = node.AsObject();
            foreach (FieldInfo field in Engine.SerializedFields(type))
            {
                if (obj.TryGetPropertyValue(field.Name, out JsonNode fieldNode))
                {
                    field.SetValue(result, Read(fieldNode, field.FieldType));
                }
            }
            return result;
        }

        static Type ElementType(Type type) => type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
    }
}
