// Stand-in for Unity's renderers and render assets: they keep the sprite, materials and blend-shape weights set on them; Gizmos draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Mesh : Object
    {
        readonly List<string> shapes = new List<string>();
        public int blendShapeCount => shapes.Count;
        public string GetBlendShapeName(int shapeIndex) => shapes[shapeIndex];
        // Unity's way to add a blend shape; only the name is kept here (the frame data may be null).
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            if (!shapes.Contains(shapeName)) shapes.Add(shapeName);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get; set; }
        public Material material { set => sharedMaterial = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        public Mesh sharedMesh { get; set; }
        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
        public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out var w) ? w : 0f;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name) { }
    }
}
