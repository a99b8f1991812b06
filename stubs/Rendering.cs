// Stand-in for Unity rendering (UnityEngine: Renderer, Material, Mesh, LineRenderer;
// UnityEngine.Rendering; HDRP's CustomPass and DecalProjector; VFX Graph's VisualEffect).
// Values are kept and given back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        internal readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { foreach (var kv in source._properties) _properties[kv.Key] = kv.Value; name = source.name; }

        public void SetColor(string property, Color value) => _properties[property] = value;
        public Color GetColor(string property) => _properties.TryGetValue(property, out var v) && v is Color c ? c : default;
        public void SetFloat(string property, float value) => _properties[property] = value;
        public float GetFloat(string property) => _properties.TryGetValue(property, out var v) && v is float f ? f : 0f;
        public void SetInt(string property, int value) => _properties[property] = value;
        public int GetInt(string property) => _properties.TryGetValue(property, out var v) && v is int i ? i : 0;
        public void SetTexture(string property, Texture value) => _properties[property] = value;
        public Texture GetTexture(string property) => _properties.TryGetValue(property, out var v) ? v as Texture : null;
        /// <summary>
        /// Reports only properties set on this material or copied from its source. Unity answers
        /// from the material's shader instead.
        /// </summary>
        public bool HasProperty(string property) => _properties.ContainsKey(property);
    }

    public class Renderer : Component
    {
        private Material _shared;
        private bool _instanced;
        public bool enabled { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public Material sharedMaterial { get => _shared; set { _shared = value; _instanced = false; } }
        /// <summary>Reading gives this renderer its own copy of the shared material, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!_instanced) { _shared = _shared == null ? new Material() : new Material(_shared) { name = _shared.name + " (Instance)" }; _instanced = true; }
                return _shared;
            }
            set { _shared = value; _instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];
        public int positionCount { get => _positions.Length; set => System.Array.Resize(ref _positions, value); }
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < _positions.Length; i++) _positions[i] = positions[i];
        }
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class Mesh : Object
    {
        /// <summary>
        /// The arrays are handed out and kept as they are, so changing an element changes the mesh.
        /// Unity's vertices and triangles getters return copies.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public class CommandBuffer { }
    public struct ScriptableRenderContext { }
}

namespace UnityEngine.Rendering.HighDefinition
{
    public enum CustomPassInjectionPoint { BeforeRendering, AfterOpaqueDepthAndNormal, BeforePreRefraction, BeforeTransparent, BeforePostProcess, AfterPostProcess }

    public struct CustomPassContext
    {
        internal List<(int layerMask, CustomPass.RenderQueueType queue)> _draws;
    }

    public abstract class CustomPass
    {
        public enum RenderQueueType { OpaqueNoAlphaTest, OpaqueAlphaTest, AllOpaque, AfterPostProcessOpaque, PreRefraction, Transparent, LowTransparent, AllTransparent, AllTransparentWithLowRes, AfterPostProcessTransparent, All }

        public string name = "Custom Pass";
        internal CustomPassInjectionPoint _injectionPoint = CustomPassInjectionPoint.BeforeTransparent;
        protected CustomPassInjectionPoint injectionPoint => _injectionPoint;
        protected virtual void Setup(ScriptableRenderContext renderContext, CommandBuffer cmd) { }
        protected virtual void Execute(CustomPassContext ctx) { }

        /// <summary>What HDRP does with a pass in a volume at the given point: Setup once, then Execute;
        /// the layers it was asked to draw, in order.</summary>
        internal List<(int layerMask, RenderQueueType queue)> Render(CustomPassInjectionPoint point)
        {
            _injectionPoint = point;
            // Setup runs again on every call to Render. HDRP calls a pass's Setup only once,
            // before its first Execute.
            Setup(new ScriptableRenderContext(), new CommandBuffer());
            var ctx = new CustomPassContext { _draws = new List<(int, RenderQueueType)>() };
            Execute(ctx);
            return ctx._draws;
        }
    }

    public static class CustomPassUtils
    {
        /// <summary>Records what it was asked to draw, and draws nothing.</summary>
        public static void DrawRenderers(in CustomPassContext ctx, LayerMask layerMask,
            CustomPass.RenderQueueType renderQueueFilter = CustomPass.RenderQueueType.All, Material overrideMaterial = null, int overrideMaterialIndex = 0)
        {
            ctx._draws?.Add((layerMask, renderQueueFilter));
        }
    }

    public class DecalProjector : MonoBehaviour
    {
        public Material material { get; set; }
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public void SetFloat(string name, float f) => _floats[name] = f;
        public float GetFloat(string name) => _floats.TryGetValue(name, out float f) ? f : 0f;
    }
}

