// Stand-in for the Unity engine's cameras, rendering data, textures and audio. Data is kept, not
// drawn or played: a sound prints its clip's name, and a PNG is decoded by StbImageSharp.
using System;
using System.Collections.Generic;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Cube,
        Quad,
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The first enabled camera of an active object tagged MainCamera.</summary>
        public static Camera main => Engine.SceneObjects.Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public int pixelHeight => Screen.height;

        /// <summary>The screen spans the camera's view, orthographicSize high on each side of its position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float half = orthographicSize;
            Vector3 offset = new Vector3((position.x / Screen.width - 0.5f) * 2 * half * Screen.width / Screen.height, (position.y / Screen.height - 0.5f) * 2 * half, position.z);
            return transform.position + transform.rotation * offset;
        }
    }

    public struct Bounds
    {
        public Vector3 min;
        public Vector3 max;

        public Vector3 size => max - min;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public Bounds bounds { get; private set; }

        public void RecalculateBounds()
        {
            Bounds b = new Bounds();
            if (vertices.Length > 0)
            {
                b.min = new Vector3(vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Min(v => v.z));
                b.max = new Vector3(vertices.Max(v => v.x), vertices.Max(v => v.y), vertices.Max(v => v.z));
            }
            bounds = b;
        }

        /// <summary>
        /// Both recalculations are empty here, so normals and tangents are never computed; Unity's
        /// versions rebuild them from the vertices and triangles.
        /// </summary>
        public void RecalculateNormals() { }

        public void RecalculateTangents() { }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_sharedMesh;
        bool m_ownMesh;

        public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; m_ownMesh = false; } }

        /// <summary>On first use, a copy of the shared mesh (or a new one) that only this filter holds.</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_ownMesh)
                {
                    Mesh shared = m_sharedMesh ?? new Mesh();
                    // The copy points at the same vertex, uv and triangle arrays as the shared
                    // mesh, so changing an element in place changes both; Unity's per-filter copy
                    // has data of its own.
                    m_sharedMesh = new Mesh { vertices = shared.vertices, uv = shared.uv, triangles = shared.triangles };
                    m_ownMesh = true;
                }
                return m_sharedMesh;
            }
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_material;

        /// <summary>
        /// The material getter returns the same object as sharedMaterial here; Unity's material
        /// getter gives the renderer its own copy on first use.
        /// </summary>
        public Material material { get { return m_material; } set { m_material = value; } }

        public Material sharedMaterial { get { return m_material; } set { m_material = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> m_positions = new List<Vector3>();

        public int positionCount
        {
            get { return m_positions.Count; }
            set
            {
                while (m_positions.Count < value)
                {
                    m_positions.Add(Vector3.zero);
                }
                m_positions.RemoveRange(value, m_positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;

        public Vector3 GetPosition(int index) => m_positions[index];
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color32[width * height];
        }

        /// <summary>Rows bottom first, as the engine gives them.</summary>
        public Color32[] GetPixels32() => (Color32[])m_pixels.Clone();

        public bool LoadImage(byte[] data)
        {
            ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            m_pixels = new Color32[width * height];
            for (int i = 0; i < m_pixels.Length; i++)
            {
                int source = ((height - 1 - i / width) * width + i % width) * 4;
                m_pixels[i] = new Color32(image.Data[source], image.Data[source + 1], image.Data[source + 2], image.Data[source + 3]);
            }
            // Always true in this stub; Unity's LoadImage returns false when the bytes are not an
            // image it can read.
            return true;
        }
    }

    public class Canvas : Behaviour { }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        float m_playingUntil = -1;

        /// <summary>True for the clip's length of unscaled time after Play.</summary>
        public bool isPlaying => Time.realtimeSinceStartup < m_playingUntil;

        public void Play()
        {
            Engine.Out.WriteLine("[sfx] " + clip.name);
            m_playingUntil = Time.realtimeSinceStartup + clip.length;
        }
    }
}
