using System.Linq;
using System.Reflection;
using IngameDebugConsole;
using UnityEngine;
using Xunit;

/// <summary>Parts a game calls: the textured cube, materials and the debug console's pieces.</summary>
public class PartsTests
{
    [Fact]
    public void J28_TexturedCubeBuildsSixFacesEachInItsAtlasCell()
    {
        Play.Empty();
        Engine.Building = true;
        Mesh asset = new Mesh();
        Material material = new Material { mainTexture = new Texture2D(256, 256) };
        GameObject go = new GameObject("Cube");
        go.AddComponent<MeshFilter>().sharedMesh = asset;
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        TexturedCube cube = go.AddComponent<TexturedCube>().Set("m_topTextureCell", 3).Set("m_bottomTextureCell", 1).Set("m_frontTextureCell", 2);
        GameObject bare = new GameObject("NoMeshFilter");
        bare.AddComponent<MeshRenderer>().sharedMaterial = material;
        TexturedCube bareCube = bare.AddComponent<TexturedCube>();
        // The editor can validate a cube before it wakes.
        typeof(TexturedCube).GetMethod("OnValidate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cube, null);
        Engine.Load();
        cube.BuildCube();
        bareCube.BuildCube();

        Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
        Assert.Empty(asset.vertices);
        Assert.Equal(24, bare.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
        Assert.Equal((24, 24, 36), (mesh.vertices.Length, mesh.uv.Length, mesh.triangles.Length));
        Assert.Equal(Vector3.one, mesh.bounds.size);
        Assert.All(mesh.vertices.Take(4), v => Assert.Equal(0.5f, v.y, 5));
        Assert.All(mesh.vertices.Skip(8).Take(4), v => Assert.Equal(-0.5f, v.z, 5));
        Assert.Equal(new[] { (1, 1), (1, 0), (0, 1), (0, 0) }, new[] { 0, 4, 8, 16 }.Select(i => Cell(mesh.uv.Skip(i).Take(4).ToArray())));
    }

    /// <summary>The 2 x 2 atlas cell that holds all four UVs, column and row.</summary>
    static (int, int) Cell(Vector2[] uvs)
    {
        Assert.All(uvs, uv => Assert.Equal((int)(uvs[0].x * 2), (int)(uv.x * 2)));
        Assert.All(uvs, uv => Assert.Equal((int)(uvs[0].y * 2), (int)(uv.y * 2)));
        return ((int)(uvs[0].x * 2), (int)(uvs[0].y * 2));
    }

    [Fact]
    public void J29_MaterialGoesOnTheObjectAndEveryChild()
    {
        Play.Empty();
        GameObject root = new GameObject("Root");
        root.AddComponent<MeshRenderer>();
        GameObject empty = new GameObject("Empty");
        empty.transform.SetParent(root.transform);
        GameObject leaf = new GameObject("Leaf");
        leaf.transform.SetParent(empty.transform);
        leaf.AddComponent<SpriteRenderer>();
        Material material = new Material();
        MaterialRecursive.Set(root, material);
        Assert.All(root.GetComponentsInChildren<Renderer>(), r => Assert.Same(material, r.sharedMaterial));
        Assert.Equal(2, root.GetComponentsInChildren<Renderer>().Length);
    }

    [Fact]
    public void J30_CircularBufferKeepsTheLastInOrder()
    {
        CircularBuffer<int> buffer = new CircularBuffer<int>(3);
        buffer.Add(1);
        buffer.Add(2);
        Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, buffer.Count).Select(i => buffer[i]));
        for (int i = 3; i <= 7; i++)
        {
            buffer.Add(i);
        }
        Assert.Equal(new[] { 5, 6, 7 }, Enumerable.Range(0, buffer.Count).Select(i => buffer[i]));
    }

    [ConsoleMethod("speed", "Sets the speed")]
    internal static void Speed(float value) { }

    static readonly System.Reflection.MethodInfo s_speed = typeof(PartsTests).GetMethod("Speed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

    [Fact]
    public void ConsoleMethodsAreInvalidForAMissingOrDestroyedInstance()
    {
        ConsoleMethodAttribute attribute = (ConsoleMethodAttribute)s_speed.GetCustomAttributes(typeof(ConsoleMethodAttribute), false).Single();
        Assert.Equal(("speed", "Sets the speed"), (attribute.Command, attribute.Description));
        Assert.True(new ConsoleMethodInfo(s_speed, new[] { typeof(float) }, null, "speed").IsValid());

        Play.Empty();
        Paddle paddle = new GameObject("Paddle").AddComponent<Paddle>();
        System.Reflection.MethodInfo method = typeof(Object).GetMethod("GetInstanceID");
        Assert.False(new ConsoleMethodInfo(method, new System.Type[0], null, "id").IsValid());
        ConsoleMethodInfo info = new ConsoleMethodInfo(method, new System.Type[0], paddle, "id");
        Assert.True(info.IsValid());
        Object.Destroy(paddle.gameObject);
        Engine.Frame();
        Assert.False(info.IsValid());
    }
}
