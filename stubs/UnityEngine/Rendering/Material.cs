// Stand-ins for UnityEngine.Material and Shader. A material keeps its colour properties by name ("_Color"
// is color; a colour never set reads white, as shaders' colours default), its main texture and offset.
// Shader.Find returns a named placeholder, so `new Material(Shader.Find("Standard"))` makes a blank one.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        List<string> m_ColorNames = new List<string>();
        List<Color> m_Colors = new List<Color>();
        [NonSerialized] internal Renderer m_owner;

        Material() { name = ""; }

        public Material(Shader shader) : this() { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            m_ColorNames.AddRange(source.m_ColorNames);
            m_Colors.AddRange(source.m_Colors);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Color GetColor(string name)
        {
            int i = m_ColorNames.IndexOf(name);
            return i >= 0 ? m_Colors[i] : Color.white;
        }

        public void SetColor(string name, Color value)
        {
            int i = m_ColorNames.IndexOf(name);
            if (i >= 0) m_Colors[i] = value;
            else { m_ColorNames.Add(name); m_Colors.Add(value); }
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        Shader() { }

        public static Shader Find(string name)
        {
            Shader s;
            if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader { name = name };
            return s;
        }
    }
}
