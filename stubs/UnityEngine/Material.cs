/* Stand-in for the engine's Material: keeps its shader and the colours, numbers, textures and
   texture placement set on it. */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();

        /* A blank material (Resources.Load gives these). */
        internal Material()
        {
        }

        public Material(Material source)
        {
            shader = source.shader;
            properties = new Dictionary<string, object>(source.properties);
            name = source.name;
            renderQueue = source.renderQueue;
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; }

        public Vector2 mainTextureOffset
        {
            get { return Get("_MainTex_Offset", Vector2.zero); }
            set { properties["_MainTex_Offset"] = value; }
        }

        public Vector2 mainTextureScale
        {
            get { return Get("_MainTex_Scale", Vector2.one); }
            set { properties["_MainTex_Scale"] = value; }
        }

        public bool HasProperty(string propertyName)
        {
            return properties.ContainsKey(propertyName);
        }

        public Color GetColor(string propertyName)
        {
            return Get(propertyName, new Color(0f, 0f, 0f, 0f));
        }

        public void SetColor(string propertyName, Color color)
        {
            properties[propertyName] = color;
        }

        public float GetFloat(string propertyName)
        {
            return Get(propertyName, 0f);
        }

        public void SetFloat(string propertyName, float value)
        {
            properties[propertyName] = value;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            properties[propertyName] = texture;
        }

        T Get<T>(string propertyName, T fallback)
        {
            object value;
            return properties.TryGetValue(propertyName, out value) && value is T ? (T)value : fallback;
        }

        internal override Object CloneObject()
        {
            Material copy = (Material)base.CloneObject();
            copy.properties = new Dictionary<string, object>(properties);
            return copy;
        }
    }
}
