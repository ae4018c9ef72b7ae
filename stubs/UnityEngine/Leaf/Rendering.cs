// Stand-in for the Unity engine: Renderer, Material and Shader. Nothing is drawn; they hold what is set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        // There are no shader assets: every name finds a shader of that name (the same one each time).
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (shaders)
            {
                Shader s;
                if (!shaders.TryGetValue(name, out s))
                {
                    s = new Shader();
                    s.name = name;
                    shaders[name] = s;
                }
                return s;
            }
        }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
    }

    public class Renderer : Component
    {
        private Material current;

        // Reading material when none is set gives this renderer a new blank material.
        public Material material
        {
            get
            {
                if (current == null) current = new Material();
                return current;
            }
            set { current = value; }
        }
    }
}
