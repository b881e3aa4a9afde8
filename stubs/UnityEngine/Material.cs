// Stand-in for UnityEngine.Material (Unity engine): keeps its shader and property values, shades nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        static readonly int ColorId = Shader.PropertyToID("_Color");

        // Property values by Shader.PropertyToID id; a copy made by Instantiate gets its own table on
        // its first write.
        Dictionary<int, object> _values;
        int _valuesOwner;

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of source: same name, shader and property values.</summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            if (source._values != null)
            {
                _values = new Dictionary<int, object>(source._values);
                _valuesOwner = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
            }
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return Get<Color>(ColorId); }
            set { SetColor(ColorId, value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        /// <summary>Whether the property has a value on this material (there is no shader to ask).</summary>
        public bool HasProperty(string name) { return _values != null && _values.ContainsKey(Shader.PropertyToID(name)); }

        public void SetColor(string name, Color value) { Set(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { Set(nameID, value); }
        public Color GetColor(string name) { return Get<Color>(Shader.PropertyToID(name)); }

        public void SetFloat(string name, float value) { Set(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { Set(nameID, value); }
        public float GetFloat(string name) { return Get<float>(Shader.PropertyToID(name)); }

        // Unity keeps integers as floats, so SetInt and GetFloat see the same value.
        public void SetInt(string name, int value) { Set(Shader.PropertyToID(name), (float)value); }

        public void SetTexture(string name, Texture value) { Set(Shader.PropertyToID(name), value); }
        public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name)); }

        // A texture's scale and offset are kept as Unity keeps them: in the Vector4 "<name>_ST",
        // scale in x and y, offset in z and w; scale (1, 1) and offset (0, 0) until set.
        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector4 st = TextureST(name);
            Set(Shader.PropertyToID(name + "_ST"), new Vector4(st.x, st.y, value.x, value.y));
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector4 st = TextureST(name);
            return new Vector2(st.z, st.w);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            Vector4 st = TextureST(name);
            Set(Shader.PropertyToID(name + "_ST"), new Vector4(value.x, value.y, st.z, st.w));
        }

        public Vector2 GetTextureScale(string name)
        {
            Vector4 st = TextureST(name);
            return new Vector2(st.x, st.y);
        }

        Vector4 TextureST(string name)
        {
            object value;
            if (_values != null && _values.TryGetValue(Shader.PropertyToID(name + "_ST"), out value))
                return (Vector4)value;
            return new Vector4(1f, 1f, 0f, 0f);
        }

        void Set(int id, object value)
        {
            OwnedTable.Writable(this, ref _values, ref _valuesOwner)[id] = value;
        }

        /// <summary>The stored value, or the type's default (Unity gives zeros for unknown properties).</summary>
        T Get<T>(int id)
        {
            object value;
            if (_values != null && _values.TryGetValue(id, out value) && value is T)
                return (T)value;
            return default(T);
        }
    }
}
