// Stand-in for Unity's Material, Shader and Sprite : plain assets; a material keeps the properties set on it by name, a sprite is a blank placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
    }

    public partial class Material : Object
    {
        // Properties the material has: the ones set on it (a blank material knows none).
        Dictionary<string, object> values = new Dictionary<string, object>();

        public Shader shader { get; set; }

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            values = new Dictionary<string, object>(source.values);
        }

        public bool HasProperty(string name)
        {
            return values.ContainsKey(name);
        }

        T Get<T>(string name)
        {
            return values.TryGetValue(name, out object v) && v is T t ? t : default;
        }

        public void SetFloat(string name, float value)
        {
            values[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public void SetColor(string name, Color value)
        {
            values[name] = value;
        }
    }

    public partial class Sprite : Object
    {
        public Rect rect { get; set; }
    }
}
