// Stand-in for UnityEngine Material and Shader: property values held in dictionaries, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<int, float> globalFloats = new Dictionary<int, float>();

        /// <summary>Same name, same id, for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            lock (propertyIds)
            {
                if (!propertyIds.TryGetValue(name, out int id))
                {
                    id = propertyIds.Count + 1;
                    propertyIds[name] = id;
                }
                return id;
            }
        }

        /// <summary>
        /// This only stores the value and nothing here reads it back. In Unity, a global value
        /// reaches every shader that uses the property, and Shader.GetGlobalFloat returns it.
        /// </summary>
        public static void SetGlobalFloat(string name, float value) { globalFloats[PropertyToID(name)] = value; }
    }

    public class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");

        private Dictionary<int, float> floats = new Dictionary<int, float>();
        private Dictionary<int, int> ints = new Dictionary<int, int>();
        private Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        private Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        private HashSet<string> keywords = new HashSet<string>();
        private int customRenderQueue = -1;

        public Shader shader;
        public bool enableInstancing;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        /// <summary>A copy: the new material has the source's shader, values and keywords.</summary>
        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Color color
        {
            get { return GetColor(ColorId); }
            set { SetColor(ColorId, value); }
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            shader = source.shader;
            enableInstancing = source.enableInstancing;
            customRenderQueue = source.customRenderQueue;
            floats = new Dictionary<int, float>(source.floats);
            ints = new Dictionary<int, int>(source.ints);
            colors = new Dictionary<int, Color>(source.colors);
            vectors = new Dictionary<int, Vector4>(source.vectors);
            textures = new Dictionary<int, Texture>(source.textures);
            keywords = new HashSet<string>(source.keywords);
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { floats.TryGetValue(nameID, out float v); return v; }

        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        /// <summary>An unset main colour reads white, the default every shader gives _Color.</summary>
        public Color GetColor(int nameID)
        {
            if (colors.TryGetValue(nameID, out Color v))
            {
                return v;
            }
            return nameID == ColorId ? Color.white : default(Color);
        }

        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { vectors[nameID] = value; }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { textures[nameID] = value; }
    }
}
