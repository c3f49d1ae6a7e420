// Stand-in for UnityEngine Material and Shader: property values held in dictionaries, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> shadersByName = new Dictionary<string, Shader>();
        private static readonly Dictionary<int, float> globalFloats = new Dictionary<int, float>();
        private static readonly Dictionary<int, Vector4> globalVectors = new Dictionary<int, Vector4>();
        private static readonly Dictionary<int, Color> globalColors = new Dictionary<int, Color>();

        public int renderQueue = 2000;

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

        /// <summary>Shaders are named assets; one shader object per name.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (!shadersByName.TryGetValue(name, out Shader shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                shadersByName[name] = shader;
            }
            return shader;
        }

        public static void SetGlobalFloat(string name, float value) { globalFloats[PropertyToID(name)] = value; }
        public static void SetGlobalFloat(int nameID, float value) { globalFloats[nameID] = value; }
        public static float GetGlobalFloat(string name) { return GetGlobalFloat(PropertyToID(name)); }
        public static float GetGlobalFloat(int nameID) { globalFloats.TryGetValue(nameID, out float v); return v; }
        public static void SetGlobalInt(string name, int value) { SetGlobalFloat(name, value); }
        public static int GetGlobalInt(string name) { return (int)GetGlobalFloat(name); }
        public static void SetGlobalVector(string name, Vector4 value) { globalVectors[PropertyToID(name)] = value; }
        public static Vector4 GetGlobalVector(string name) { globalVectors.TryGetValue(PropertyToID(name), out Vector4 v); return v; }
        public static void SetGlobalColor(string name, Color value) { globalColors[PropertyToID(name)] = value; }
        public static Color GetGlobalColor(string name) { globalColors.TryGetValue(PropertyToID(name), out Color v); return v; }
    }

    public class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private static readonly int MainTexId = Shader.PropertyToID("_MainTex");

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

        public Texture mainTexture
        {
            get { return GetTexture(MainTexId); }
            set { SetTexture(MainTexId, value); }
        }

        public int renderQueue
        {
            get { return customRenderQueue >= 0 ? customRenderQueue : (shader != null ? shader.renderQueue : 2000); }
            set { customRenderQueue = value; }
        }

        public string[] shaderKeywords
        {
            get { return new List<string>(keywords).ToArray(); }
            set { keywords = new HashSet<string>(value ?? new string[0]); }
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

        /// <summary>True once the property holds a value (there is no shader source to ask).</summary>
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID)
        {
            return floats.ContainsKey(nameID) || ints.ContainsKey(nameID) || colors.ContainsKey(nameID)
                || vectors.ContainsKey(nameID) || textures.ContainsKey(nameID);
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { floats.TryGetValue(nameID, out float v); return v; }

        public void SetInt(string name, int value) { SetInt(Shader.PropertyToID(name), value); }
        public void SetInt(int nameID, int value) { ints[nameID] = value; }
        public int GetInt(string name) { return GetInt(Shader.PropertyToID(name)); }
        public int GetInt(int nameID) { ints.TryGetValue(nameID, out int v); return v; }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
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
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { vectors.TryGetValue(nameID, out Vector4 v); return v; }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { textures[nameID] = value; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { textures.TryGetValue(nameID, out Texture v); return v; }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }
}
