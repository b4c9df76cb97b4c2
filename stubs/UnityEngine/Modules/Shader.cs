// Stand-in for Unity's Shader: a named handle that Shader.Find hands out, one per name; written for this project, not the engine's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        internal Shader()
        {
        }

        /// <summary>The shader of that name; the same object each time for one name.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (found)
            {
                Shader shader;
                if (!found.TryGetValue(name, out shader) || shader == null)
                {
                    shader = new Shader();
                    shader.name = name;
                    found[name] = shader;
                }
                return shader;
            }
        }

        /// <summary>Every shader runs on the stand-in, which draws nothing.</summary>
        public bool isSupported
        {
            get { return true; }
        }
    }
}
