// Stand-in for Unity's renderers and render assets: they keep the sprite, materials and blend-shape weights set on them; Gizmos draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Sprite : Object
    {
        public Sprite() { }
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
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set => sharedMaterials = new[] { value };
        }
        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set { shared = (Material[])(value ?? new Material[0]).Clone(); instanced = false; }
        }
        // As in Unity, reading material(s) gives this renderer its own copies of the shared materials.
        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < shared.Length; i++)
                        if (shared[i]) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set => sharedMaterials = value;
        }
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
