// Stand-in for Unity's Material, Shader and MaterialPropertyBlock: plain, they hold the property values the game sets; nothing is shaded.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a material's or property block's values in a dictionary keyed by the int ids that
    /// PropertyToID hands out, so name and id overloads reach the same entry. Getters return the
    /// stored value, or a default when it is unset or of another type. Copying a material or block
    /// copies these entries.
    /// </summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        /// <summary>A stable id for each property name, as Unity gives.</summary>
        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) { id = s_Ids.Count + 1; s_Ids[name] = id; }
            return id;
        }
    }

    /// <summary>Property values by id; shared by Material and MaterialPropertyBlock.</summary>
    internal sealed class MaterialProperties
    {
        internal readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

        internal T Get<T>(int id, T fallback) => m_Values.TryGetValue(id, out var v) && v is T t ? t : fallback;
        internal void Set(int id, object value) => m_Values[id] = value;
    }

    public class Material : Object
    {
        internal readonly MaterialProperties m_Props = new MaterialProperties();

        private Material() { }   // a blank material of blank art
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.m_Props.m_Values) m_Props.m_Values[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }

        /// <summary>Without the shader's source, a property counts as present once it holds a value.</summary>
        public bool HasProperty(string name) => m_Props.m_Values.ContainsKey(Shader.PropertyToID(name));

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => m_Props.Set(nameID, value);
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => m_Props.Get(nameID, 0f);

        public void SetInt(string name, int value) => SetInt(Shader.PropertyToID(name), value);
        public void SetInt(int nameID, int value) => m_Props.Set(nameID, (float)value);

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => m_Props.Set(nameID, value);

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => m_Props.Set(nameID, value);

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => m_Props.Set(nameID, value);
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly MaterialProperties m_Props = new MaterialProperties();

        public void SetColor(int nameID, Color value) => m_Props.Set(nameID, value);

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            if (ReferenceEquals(other, this)) return;
            m_Props.m_Values.Clear();
            foreach (var kv in other.m_Props.m_Values) m_Props.m_Values[kv.Key] = kv.Value;
        }
    }
}
