// Stand-in for Unity's graphics objects. Nothing is drawn: renderers, materials, textures, sprites and
// cameras are plain named data the mod reads and writes. A Renderer's `materials` works as Unity's does:
// reading it gives the renderer its own instances of its shared materials (so a colour written to
// `materials[0]` changes that renderer only); SetMaterials (RoR2's extension) sets the shared materials.
// A ParticleSystem's `main` and `shape` modules are structs that read and write through to their system,
// as Unity's do.
namespace UnityEngine
{
    public partial class Camera : global::UnityEngine.Behaviour
    {
    }

    public partial class Material : global::UnityEngine.Object
    {
        [SerializeField] private Color m_color = Color.white;

        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            m_color = source.m_color;
        }

        public Color color { get => m_color; set => m_color = value; }
    }

    public partial class Renderer : global::UnityEngine.Component
    {
        [SerializeField] private Material[] m_materials = new Material[0];
        [SerializeField] private bool m_enabled = true;
        // The materials this renderer instanced from its shared ones (runtime state, not serialized)
        private readonly System.Collections.Generic.HashSet<Material> m_instances = new System.Collections.Generic.HashSet<Material>();

        public bool enabled { get => m_enabled; set => m_enabled = value; }

        public Material[] sharedMaterials
        {
            get => (Material[])m_materials.Clone();
            set => m_materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_materials.Length; i++)
                {
                    Material shared = m_materials[i];
                    if (shared == null || m_instances.Contains(shared)) continue;
                    var instance = new Material(shared) { name = shared.name + " (Instance)" };
                    m_instances.Add(instance);
                    m_materials[i] = instance;
                }
                return (Material[])m_materials.Clone();
            }
            set
            {
                m_materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_instances.Clear();
                foreach (Material m in m_materials) if (m != null) m_instances.Add(m);
            }
        }

        public Material material
        {
            get { Material[] all = materials; return all.Length > 0 ? all[0] : null; }
            set { Material[] all = materials; if (all.Length == 0) all = new Material[1]; all[0] = value; materials = all; }
        }

        // RoR2's RendererSetMaterialsExtension: the first `count` materials become the shared materials
        public void SetMaterials(Material[] materials, int count)
        {
            var shared = new Material[count];
            System.Array.Copy(materials, shared, count);
            m_materials = shared;
        }
    }

    public partial class MeshRenderer : global::UnityEngine.Renderer
    {
    }

    public partial class SkinnedMeshRenderer : global::UnityEngine.Renderer
    {
    }

    public partial class Texture : global::UnityEngine.Object
    {
        internal Texture() { }
    }

    public sealed partial class Sprite : global::UnityEngine.Object
    {
        internal Sprite() { }
    }

    public sealed partial class ParticleSystem : global::UnityEngine.Component
    {
        [SerializeField] private MinMaxCurve m_startSize = 1f;
        [SerializeField] private MinMaxCurve m_startSpeed = 5f;
        [SerializeField] private MinMaxGradient m_startColor = Color.white;
        [SerializeField] private Vector3 m_shapePosition;

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        // Nothing is drawn, so a stopped system shows no change
        public void Stop() { }

        public partial struct MainModule
        {
            private readonly ParticleSystem m_system;
            internal MainModule(ParticleSystem system) { m_system = system; }

            public MinMaxGradient startColor { get => m_system.m_startColor; set => m_system.m_startColor = value; }
            public MinMaxCurve startSize { get => m_system.m_startSize; set => m_system.m_startSize = value; }
            public MinMaxCurve startSpeed { get => m_system.m_startSpeed; set => m_system.m_startSpeed = value; }
        }

        public partial struct ShapeModule
        {
            private readonly ParticleSystem m_system;
            internal ShapeModule(ParticleSystem system) { m_system = system; }

            public Vector3 position { get => m_system.m_shapePosition; set => m_system.m_shapePosition = value; }
        }

        [System.Serializable]
        public partial struct MinMaxCurve
        {
            [SerializeField] private float m_constant;
            public MinMaxCurve(float constant) { m_constant = constant; }
            public float constant { get => m_constant; set => m_constant = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [System.Serializable]
        public partial struct MinMaxGradient
        {
            [SerializeField] private Color m_color;
            public MinMaxGradient(Color color) { m_color = color; }
            public Color color { get => m_color; set => m_color = value; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
